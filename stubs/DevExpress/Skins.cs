// Stand-in for the DevExpress control suite, which no package registry here serves.
// Written for this program's own calls only; it is not DevExpress code.
// This file: skin settings (DevExpress.Skins, DevExpress.LookAndFeel). The settings are kept;
// nothing is drawn differently.

namespace DevExpress.Skins
{
    /// <summary>
    /// Switches skinned form frames on for the whole program.
    /// </summary>
    public static class SkinManager
    {
        /// <summary>
        /// Gets whether <see cref="EnableFormSkins"/> has been called.
        /// </summary>
        public static bool AllowFormSkins { get; private set; }

        public static void EnableFormSkins()
        {
            AllowFormSkins = true;
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// Look-and-feel settings; <see cref="Default"/> is the one every control follows.
    /// </summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel; }
        }

        public string SkinName { get; set; } = string.Empty;
    }
}
