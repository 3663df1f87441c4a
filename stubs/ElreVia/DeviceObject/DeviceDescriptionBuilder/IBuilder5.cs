// Stand-in for the host platform: one part of the device description builder.

using System;

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder5 : IBuilder4
    {
        /// <summary>The version of the import plug-in that made the description.</summary>
        void SetImportPluginVersion(Version version);
    }
}
