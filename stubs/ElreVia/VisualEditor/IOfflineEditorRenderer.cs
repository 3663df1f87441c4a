// Stand-in for the host platform: the renderer of the offline editor.
namespace _3S.ElreVia.VisualEditor
{
    public interface IOfflineEditorRenderer
    {
        /// <summary>The visualization drawn (where the paint commands look up its images).</summary>
        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }
    }
}
