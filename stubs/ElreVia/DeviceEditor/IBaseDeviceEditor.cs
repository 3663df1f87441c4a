// Stand-in for the host platform: an editor of (part of) a device, with its pages.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IBaseDeviceEditor
    {
        IEditorPage[] Pages { get; }

        /// <summary>Reads the device's data into the pages.</summary>
        void Reload();

        /// <summary>Writes the pages' data to the device; bCommit when the user's change is final.</summary>
        void Save(bool bCommit);

        HideParameterDelegate GetParameterFilter();
    }
}
