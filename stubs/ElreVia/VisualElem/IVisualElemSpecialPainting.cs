// Stand-in for the host platform: an element that paints by itself in the editor.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemSpecialPainting
    {
        SpecialPaintMode PaintMode { get; }

        void Paint(SpecialPaintMode paintInfo, System.Drawing.Graphics g);
    }
}
