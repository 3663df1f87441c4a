// Stand-in for the host platform: one part of the device description builder.

using System;

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder6 : IBuilder5
    {
        /// <summary>The version of the external converter the description was made with.</summary>
        void SetExternalConverterPluginVersion(Version version);

        /// <summary>The external converter the description needs was not there.</summary>
        void SetExternalConverterMissing();
    }
}
