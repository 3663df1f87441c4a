// Stand-in for the host platform: the description of a device from its device description file.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceInfo
    {
        /// <summary>The vendor's own XML block of the description; empty when it has none.</summary>
        string Custom { get; }

        /// <summary>The device categories of the description.</summary>
        int[] Categories { get; }

        string Name { get; }

        string Vendor { get; }

        string Description { get; }

        /// <summary>The picture of the device; null when the description has none.</summary>
        System.Drawing.Image Image { get; }

        /// <summary>The icon of the device; null when the description has none.</summary>
        System.Drawing.Icon Icon { get; }
        /// <summary>The files the description names by key (e.g. the source file it was converted from).</summary>
        IRepositoryFileReferenceCollection AdditionalFiles { get; }
    }
}
