// Stand-in for the host platform: one adapter of a connector, with the devices plugged into it.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IAdapter
    {
        /// <summary>The guids of the plugged devices; Guid.Empty for a free slot.</summary>
        Guid[] Modules { get; }
    }
}
