// Stand-in for the host platform: a parameter of a safety configuration and the components it maps.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public class SafetyConfigParameter
    {
        public long ParamID { get; set; }

        public List<Component> Components { get; set; } = new List<Component>();
    }
}
