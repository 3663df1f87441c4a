// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderLogicalDevice
    {
        /// <summary>A logical device that matches this one.</summary>
        void AddMatchingLogicalDevice(int nType, string stId, string stVersion);

        void SetInsertAutoIndex(int nIndex);
    }
}
