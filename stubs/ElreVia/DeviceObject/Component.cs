// Stand-in for the host platform: a component of a safety configuration parameter (its path and bit sections).
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public class Component
    {
        public string Path { get; set; }

        public List<Section> Sections { get; set; } = new List<Section>();
    }
}
