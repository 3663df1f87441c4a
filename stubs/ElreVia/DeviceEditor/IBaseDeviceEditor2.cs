// Stand-in for the host platform: a device editor that may replace the generic parameter page and
// shows the positions of messages.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IBaseDeviceEditor2 : IBaseDeviceEditor
    {
        bool HideGenericEditor { get; }

        /// <summary>The page that shows the position of a message; null when none does.</summary>
        IEditorPage Select(long lPosition, int nOffset, int nLength);

        int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2);
    }
}
