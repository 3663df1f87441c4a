// Stand-in for the host platform: the target settings of one device description, by setting path.
using System.Collections.Generic;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Host
{
    public class TargetSettings : ITargetSettings
    {
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
    }
}
