namespace QuateRa.Databases.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuateRa.Databases.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value may not be null or empty..</summary>
        internal static string ExceptionNullOrEmptyString {
            get {
                return ResourceManager.GetString("ExceptionNullOrEmptyString");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A column must be specified..</summary>
        internal static string ExceptionNoColumnSpecified {
            get {
                return ResourceManager.GetString("ExceptionNoColumnSpecified");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The database type [{0}] is not supported..</summary>
        internal static string ExceptionUnknownDatabaseType {
            get {
                return ResourceManager.GetString("ExceptionUnknownDatabaseType");
            }
        }
    }
}
