// Stand-in for the host platform: an object of the project tree that can go online (an application).
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject
    {
        string Name { get; }

        System.Guid DeviceGuid { get; }
        Guid ApplicationGuid { get; }

        /// <summary>The application this one is a child of (Guid.Empty for none).</summary>
        Guid ParentApplicationGuid { get; }
    }
}
