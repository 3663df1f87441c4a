// Stand-in for the host platform: the target-settings manager. The settings come from the plain
// file "TargetSettings.txt" beside the program: "registered <path> = <default>" lines register
// a setting (its default's type, bool, int or text, is the setting's type); a "[<type> <id>]"
// line starts the settings of that device type, one "<path> = <value>" a line. Components register
// their own settings too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{06DBA501-46E6-4F76-A8C6-65C76FF1DDC5}")]
    [SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
    public class TargetSettingsManager : ITargetSettingsManager3, ITargetSettingsProvider, ITargetSettingsCollection
    {
        public const string FileName = "TargetSettings.txt";
        private readonly Dictionary<string, RegisteredSetting> _registered = new Dictionary<string, RegisteredSetting>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DeviceSettings> _devices = new Dictionary<string, DeviceSettings>(StringComparer.OrdinalIgnoreCase);

        public TargetSettingsManager()
        {
            string path = Path.Combine(ComponentManager.Singleton?.RootFolder ?? string.Empty, FileName);
            if (!File.Exists(path))
                return;
            DeviceSettings device = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    device = new DeviceSettings();
                    _devices[line.Substring(1, line.Length - 2).Trim()] = device;
                    continue;
                }
                int eq = line.IndexOf('=');
                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                if (key.StartsWith("registered "))
                {
                    key = key.Substring("registered ".Length).Trim();
                    _registered[key] = new RegisteredSetting(key, Parse(value));
                }
                else
                    device.Values[key] = value;
            }
        }

        public ITargetSettingsCollection Settings => this;

        public IRegisteredTargetSetting GetSetting(string stPath) => GetSetting(stPath, true);

        public IRegisteredTargetSetting GetSetting(string stPath, bool bThrowIfUnknown) =>
            _registered.TryGetValue(stPath, out RegisteredSetting setting) ? setting : bThrowIfUnknown ? throw new ArgumentException("No registered target setting " + stPath) : (IRegisteredTargetSetting)null;

        public IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription, string stCategory, object minValue, object maxValue) =>
            _registered[stPath] = new RegisteredSetting(stPath, defaultValue);

        /// <summary>The settings of the device type; a type without settings has none set.</summary>
        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceId)
        {
            string key = deviceId == null ? string.Empty : deviceId.Type + " " + deviceId.Id;
            return _devices.TryGetValue(key, out DeviceSettings settings) ? settings : new DeviceSettings();
        }

        /// <summary>Writes one setting of the device type (the host's device description editor does this).</summary>
        public void SetValue(IDeviceIdentification deviceId, string stPath, string stValue)
        {
            string key = deviceId.Type + " " + deviceId.Id;
            if (!_devices.TryGetValue(key, out DeviceSettings settings))
                _devices[key] = settings = new DeviceSettings();
            settings.Values[stPath] = stValue;
        }

        /// <summary>One setting of the device type; null when the type does not set it.</summary>
        public string GetValue(IDeviceIdentification deviceId, string stPath) => ((DeviceSettings)GetTargetSettingsById(deviceId)).GetValue(stPath);

        private static object Parse(string value)
        {
            if (bool.TryParse(value, out bool b))
                return b;
            if (int.TryParse(value, out int i))
                return i;
            return value;
        }

        private sealed class DeviceSettings : ITargetSettings2
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public bool HasSetting(string stPath) => Values.ContainsKey(stPath);

            public int GetIntValue(string stPath, int nDefault) => Values.TryGetValue(stPath, out string value) ? int.Parse(value) : nDefault;

            public bool GetBoolValue(string stPath, bool bDefault) => Values.TryGetValue(stPath, out string value) ? bool.Parse(value) : bDefault;

            public string GetStringValue(string stPath, string stDefault) => Values.TryGetValue(stPath, out string value) ? value : stDefault;

            public string GetValue(string stPath) => Values.TryGetValue(stPath, out string value) ? value : null;

            public ITargetSectionList Sections => new Section(Values, string.Empty);
        }

        /// <summary>The settings below a path ("memory-layout\areas\"): a path part with more parts
        /// below it is a sub section, in the order the file sets them. The sub sections are a collection.</summary>
        private sealed class Section : ITargetSection, ITargetSectionList, ITargetSettingList, System.Collections.ICollection
        {
            private readonly Dictionary<string, string> _values;
            private readonly string _prefix;

            public Section(Dictionary<string, string> values, string stPrefix)
            {
                _values = values;
                _prefix = stPrefix;
            }

            private List<string> Names => _values.Keys.Where(k => k.StartsWith(_prefix, StringComparison.OrdinalIgnoreCase) && k.IndexOf('\\', _prefix.Length) > 0)
                .Select(k => k.Substring(_prefix.Length, k.IndexOf('\\', _prefix.Length) - _prefix.Length)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

            public ITargetSettingList Settings => new SettingList(_values, _prefix);

            public string Name => _prefix.TrimEnd('\\').Substring(_prefix.TrimEnd('\\').LastIndexOf('\\') + 1);

            public ITargetSectionList SubSections => this;

            public int Count => Names.Count;

            ITargetSection ITargetSectionList.this[string stName] => Names.Contains(stName, StringComparer.OrdinalIgnoreCase) ? new Section(_values, _prefix + stName + "\\") : null;

            public ITargetSection this[int nIndex] => new Section(_values, _prefix + Names[nIndex] + "\\");

            ITargetSetting ITargetSettingList.this[string stName] => _values.TryGetValue(_prefix + stName, out string value) ? new Setting(Parse(value)) : null;

            public System.Collections.IEnumerator GetEnumerator() => Enumerable.Range(0, Count).Select(i => this[i]).GetEnumerator();

            public void CopyTo(Array array, int nIndex) => Enumerable.Range(0, Count).Select(i => this[i]).ToArray().CopyTo(array, nIndex);

            public object SyncRoot => this;

            public bool IsSynchronized => false;
        }

        /// <summary>The settings right below a path, in the order the file sets them.</summary>
        private sealed class SettingList : ITargetSettingList
        {
            private readonly Dictionary<string, string> _values;
            private readonly string _prefix;

            public SettingList(Dictionary<string, string> values, string stPrefix)
            {
                _values = values;
                _prefix = stPrefix;
            }

            public ITargetSetting this[string stName] => _values.TryGetValue(_prefix + stName, out string value) ? new Setting(Parse(value), stName) : null;

            public System.Collections.IEnumerator GetEnumerator() => _values.Where(v => v.Key.StartsWith(_prefix, StringComparison.OrdinalIgnoreCase) && v.Key.IndexOf('\\', _prefix.Length) < 0)
                .Select(v => new Setting(Parse(v.Value), v.Key.Substring(_prefix.Length))).GetEnumerator();
        }

        private sealed class Setting : ITargetSetting
        {
            public Setting(object value, string stName = null)
            {
                DefaultValue = value;
                Name = stName;
            }

            public string Name { get; }

            public object DefaultValue { get; }
        }

        private sealed class RegisteredSetting : IRegisteredTargetSetting
        {
            public RegisteredSetting(string stPath, object defaultValue)
            {
                Path = stPath;
                DefaultValue = defaultValue;
            }

            public string Path { get; }

            public object DefaultValue { get; }

            private string Value(ITargetSettings settings) => (settings as DeviceSettings)?.GetValue(Path);

            public bool GetBoolValue(ITargetSettings settings) => Value(settings) is string v ? bool.Parse(v) : Convert.ToBoolean(DefaultValue);

            public int GetIntValue(ITargetSettings settings) => Value(settings) is string v ? int.Parse(v) : Convert.ToInt32(DefaultValue);

            public string GetStringValue(ITargetSettings settings) => Value(settings) ?? Convert.ToString(DefaultValue);
        }
    }
}
