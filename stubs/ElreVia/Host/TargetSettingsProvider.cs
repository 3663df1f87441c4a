// Stand-in for the host platform: hands out the target settings by path.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9DA39FED-0CFE-40FD-8294-F09B05D0509F}")]
    public class TargetSettingsProvider : ITargetSettingsProvider
    {
        public IRegisteredTargetSetting GetSetting(string stPath) => new RegisteredTargetSetting(stPath);
    }
}
