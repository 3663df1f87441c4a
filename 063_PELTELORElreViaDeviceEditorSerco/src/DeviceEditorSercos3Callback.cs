using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A vendor's answer to the range of the Sercos and logical addresses a slave of the project
    /// may take (offered through the OEM customisation value "SercosAddressCallback").
    /// </summary>
    public delegate void DeviceEditorSercos3Callback(int nProjectHandle, Guid objectGuid,
        out decimal SercosAddressMinimum, out decimal SercosAddressMaximum,
        out decimal LogicalAddressMinumum, out decimal LogicalAddressMaximum);
}
