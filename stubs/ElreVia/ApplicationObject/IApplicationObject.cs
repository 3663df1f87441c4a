// Stand-in for the host platform: an application in the project tree.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject : IObject
    {
        /// <summary>The device the application runs on.</summary>
        Guid DeviceGuid { get; }

        /// <summary>The object guid of the application itself.</summary>
        Guid ApplicationGuid { get; }
    }
}
