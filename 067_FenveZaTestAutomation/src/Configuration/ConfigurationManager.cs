using FenveZa.TestAutomation.Configuration;

namespace FenveZa.TestAutomation.Configuration
{
    /// <summary>
    /// Allows use of the configuration management support
    /// </summary>
    public static class ConfigurationManager
    {
        #region Methods

        /// <summary>
        /// This is resolved once per process; a null value here means the service was unreachable
        /// when the type was first used.
        /// </summary>
        private static IConfigurationManager Singleton { get; set; }

        /// <summary>
        /// If the service was unavailable at first use, it is not retried later, even once the
        /// service comes up.
        /// </summary>
        static ConfigurationManager()
        {
            ConfigurationManager.Singleton
                = ServiceHelper.GetService<IConfigurationManager>("ConfigurationManager");
        }

        /// <summary>
        /// Applies a configuration
        /// </summary>
        /// <param name="configration">The configration.</param>
        /// <returns></returns>
        public static bool ApplyConfiguration(string configration)
        {
            // Without the service this returns false and writes no console notice, unlike the
            // other managers, which report success.
            return ConfigurationManager.Singleton != null
                && ConfigurationManager.Singleton.ApplyConfiguration(configration);
        }
        #endregion
    }
}
