// Stand-in for the host platform: which part of a cell a bounds request means.
namespace _3S.ElreVia.Controls.Controls
{
    public enum CellBoundsPortion
    {
        Entire,
        Text,
        /// <summary>The cell without its tree indent and expander.</summary>
        ContentArea,
        /// <summary>Names some callers use.</summary>
        ContentOnly = ContentArea,
        EntireCellContents = Entire,
        Rendering = Entire,
        TextBounds = Text,
        Edit = ContentArea,
        Cell = Entire,
        PaintBounds = Entire,
        DataAreaKeepIndentation = ContentArea,
    }
}
