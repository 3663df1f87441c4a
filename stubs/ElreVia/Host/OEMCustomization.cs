// Stand-in for the host platform: the product customization; the stand-in product customizes nothing.
using System.Collections.Generic;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class OEMCustomization : IOEMCustomization
    {
        private readonly Dictionary<(string, string), object> _values = new Dictionary<(string, string), object>();

        public bool HasValue(string stSection, string stKey) => _values.ContainsKey((stSection, stKey));

        public object GetValue(string stSection, string stKey) => _values.TryGetValue((stSection, stKey), out object v) ? v : null;
    }
}
