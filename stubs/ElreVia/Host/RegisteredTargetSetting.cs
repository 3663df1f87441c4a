// Stand-in for the host platform: one target setting; a device whose settings do not name it reads
// an empty string or false.
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class RegisteredTargetSetting : IRegisteredTargetSetting
    {
        private readonly string _path;

        internal RegisteredTargetSetting(string stPath)
        {
            _path = stPath;
        }

        public string GetStringValue(ITargetSettings targetSettings)
        {
            return ((TargetSettings)targetSettings).Values.TryGetValue(_path, out string value) ? value : string.Empty;
        }

        public bool GetBoolValue(ITargetSettings targetSettings)
        {
            string value = GetStringValue(targetSettings);
            return value.Length > 0 && bool.Parse(value);
        }
    }
}
