using System.Configuration;

namespace PrinoTia.ExpressBudget.DataLayer.Properties
{
    /// <summary>
    /// The data layer's settings, read from the appSettings of the application's configuration
    /// file. ActiveConnection names the setting that holds the connection string.
    /// </summary>
    internal sealed class Settings
    {
        private static Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public string this[string settingName]
        {
            get { return ConfigurationManager.AppSettings[settingName]; }
        }

        public string DatabaseType
        {
            get { return this["DatabaseType"]; }
        }

        public string ActiveConnection
        {
            get { return this["ActiveConnection"]; }
        }
    }
}
