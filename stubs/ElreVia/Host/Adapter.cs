// Stand-in for the host platform: an adapter of a connector with the devices plugged into it.
using System;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class Adapter : IAdapter
    {
        public Adapter(Guid[] modules)
        {
            Modules = modules;
        }

        public Guid[] Modules { get; }
    }
}
