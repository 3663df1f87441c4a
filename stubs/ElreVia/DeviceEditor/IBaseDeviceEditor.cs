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

        /// <summary>The page that shows the position of a message; null when none does.</summary>
        IEditorPage Select(long lPosition, int nOffset, int nLength);

        int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2);

        HideParameterDelegate GetParameterFilter();
    }
}
