// Stand-in for the host platform: an adapter of a connector with the devices plugged into it.
using System;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class Adapter : IVarAdapter2
    {
        public Adapter(Guid[] modules)
        {
            Modules = modules;
        }

        public Guid[] Modules { get; }

        /// <summary>The slots of the adapter (an empty one holds Guid.Empty).</summary>
        public int MaxDevices => Modules.Length;
    }
}
