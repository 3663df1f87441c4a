// Stand-in for the host platform: an option key that keeps its values and sub keys in memory.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.Host
{
    public class OptionKey : IOptionKey
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, OptionKey> _subKeys = new Dictionary<string, OptionKey>(StringComparer.OrdinalIgnoreCase);

        public object this[string name]
        {
            get => _values.TryGetValue(name, out object value) ? value : null;
            set => _values[name] = value;
        }

        public IOptionKey CreateSubKey(string name)
        {
            if (!_subKeys.TryGetValue(name, out OptionKey key))
                _subKeys[name] = key = new OptionKey();
            return key;
        }
    }
}
