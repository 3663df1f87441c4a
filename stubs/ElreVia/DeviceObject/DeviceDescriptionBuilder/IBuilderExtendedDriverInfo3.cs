// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderExtendedDriverInfo3
    {
        /// <summary>A library the device needs.</summary>
        IBuilderLib AddRequiredLib(string stName, string stVendor, string stVersion, string stIdentifier, string stPlaceholder);
    }
}
