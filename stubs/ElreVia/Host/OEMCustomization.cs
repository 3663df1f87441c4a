// Stand-in for the host platform: the product customization: the values that the plug-ins'
// customization providers (IOEMCustomizationProvider) give.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    public class OEMCustomization : IOEMCustomization
    {
        private readonly Dictionary<(string, string), object> _values = new Dictionary<(string, string), object>();

        public bool HasValue(string stSection, string stKey) => _values.ContainsKey((stSection, stKey)) || Provider(stSection, stKey) != null;

        public object GetValue(string stSection, string stKey) => _values.TryGetValue((stSection, stKey), out object v) ? v : Provider(stSection, stKey)?.GetValue(stSection, stKey);

        public string ProductPathComponent => "ElreVia";

        /// <summary>The first of the plug-ins' customization providers that has the value.</summary>
        private static IOEMCustomizationProvider Provider(string stSection, string stKey)
        {
            var manager = ComponentManager.Singleton;
            return manager?.PlugInCache.GetTypesFast(typeof(IOEMCustomizationProvider).FullName)
                .Select(g => manager.TryCreateInstance<IOEMCustomizationProvider>(g))
                .FirstOrDefault(p => p != null && p.HasValue(stSection, stKey));
        }

        public bool GetBoolValue(string stSection, string stKey) => System.Convert.ToBoolean(GetValue(stSection, stKey) ?? false);
    }
}
