// Stand-in for the test-management service: configurations applied to the system (one of the
// configurations the service knows, by name or id).
using System.ServiceModel;
using FenveZa.TestAutomation.Configuration;

namespace TestAutomationService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ConfigurationManagerService : IConfigurationManager
    {
        private readonly TestStore _store;

        public ConfigurationManagerService(TestStore store)
        {
            _store = store;
        }

        public bool Ping() => true;

        public bool ApplyConfiguration(string configration)
        {
            bool applied = _store.IsConfiguration(configration);
            if (applied)
                _store.AppliedConfigurations.Add(configration);
            return _store.Told(applied, "ApplyConfiguration", configration);
        }
    }
}
