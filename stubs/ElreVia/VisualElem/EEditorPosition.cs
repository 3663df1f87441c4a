// Stand-in for the host platform: the parts of a trace/trend configuration that an editor
// position points into.
namespace _3S.ElreVia.VisualElem
{
    public enum EEditorPosition
    {
        Meta,
        Locals,
        LocalsVersions,
        /// <summary>The variables of a chart's Y axis.</summary>
        YField
    }
}
