// Stand-in for the host platform: the offline renderer as the web visualization's download uses it: the paint
// buffer of the elements drawn and the background found.
using System.Drawing;

namespace _3S.ElreVia.VisualEditor
{
    public interface IOfflineEditorRenderer3 : IOfflineEditorRenderer2
    {
        OfflineEditorRendererOptionalActivities EditorRendererOptionalActivities { get; set; }

        /// <summary>The paint commands of the elements drawn by the last paint, in the controller's encoding.</summary>
        byte[] GetPaintBuffer(out int cmdCount);

        Color BackGroundColor { get; }

        string BackgroundBitmapId { get; }
    }
}
