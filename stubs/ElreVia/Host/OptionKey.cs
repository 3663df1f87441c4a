// Stand-in for the host platform: an option key kept in memory.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.Host
{
    public class OptionKey : IOptionKey
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, OptionKey> _subKeys = new Dictionary<string, OptionKey>(StringComparer.OrdinalIgnoreCase);
        private readonly OptionStorage _storage;

        public OptionKey(string name = null, OptionStorage storage = null)
        {
            Name = name;
            _storage = storage;
        }

        public string Name { get; }

        public object this[string stValueName]
        {
            get => _values.TryGetValue(stValueName, out object v) ? v : null;
            set { _values[stValueName] = value; _storage?.OnOptionChanged(this); }
        }

        public bool HasValue(string stValueName, Type type) => _values.TryGetValue(stValueName, out object v) && type.IsInstanceOfType(v);

        public IOptionKey CreateSubKey(string stName)
        {
            if (!_subKeys.TryGetValue(stName, out OptionKey key))
            {
                _subKeys[stName] = key = new OptionKey(stName, _storage);
                _storage?.OnOptionCreated(key);
            }
            return key;
        }

        public IOptionKey OpenSubKey(string stName) => _subKeys.TryGetValue(stName, out OptionKey key) ? key : null;

        public void DeleteSubKey(string stName) => _subKeys.Remove(stName);

        public string[] ValueNames => new List<string>(_values.Keys).ToArray();

        public void DeleteValue(string stName)
        {
            if (_values.Remove(stName)) _storage?.OnOptionDeleted(this);
        }

        public bool HasSubKey(string stName) => _subKeys.ContainsKey(stName);

        internal string[] SubKeyNames => new List<string>(_subKeys.Keys).ToArray();
    }
}
