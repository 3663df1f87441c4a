// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemList5
    {
        int FindElementId(int x, int y);
        int FindToEditId(int x, int y, ref System.Drawing.Rectangle rect);
        int FindToModifyId(int x, int y);
    }
}
