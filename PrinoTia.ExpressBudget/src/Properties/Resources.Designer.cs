namespace PrinoTia.ExpressBudget.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PrinoTia.ExpressBudget.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thank you for registering.{0}Your copy is now registered..</summary>
        internal static string MessageRegistrationComplete {
            get {
                return ResourceManager.GetString("MessageRegistrationComplete");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registration Complete.</summary>
        internal static string CaptionRegistrationComplete {
            get {
                return ResourceManager.GetString("CaptionRegistrationComplete");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your e-mail address and CD key could not be validated.{0}Please check them and try again..</summary>
        internal static string MessageRegistrationFailed {
            get {
                return ResourceManager.GetString("MessageRegistrationFailed");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registration Failed.</summary>
        internal static string CaptionRegistrationFailed {
            get {
                return ResourceManager.GetString("CaptionRegistrationFailed");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This transaction leaves the category overspent.{0}Would you like to transfer funds from another category?.</summary>
        internal static string MessageInsufficientFunds {
            get {
                return ResourceManager.GetString("MessageInsufficientFunds");
            }
        }
    }
}
