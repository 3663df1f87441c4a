// Stand-in for the host platform: one set of ticks on an axis: every fDistance, or fDivision
// divisions of the range when fDistance is 0; with grid lines and labels if asked for.
using System.Drawing;

namespace _3S.ElreVia._PlotLib
{
    public class SubDivisionConfigClass
    {
        public float fDistance;
        public float fDivision;
        public int nSize;
        public int nTypeOfLabel;
        public int nLabelAlignmentType;
        public Point pDirection;
        public Pen pPen;
        public bool bGrid;
        public Pen pGridPen;
        public Font fLabelFont;
        public StringFormat sfLabelFormat;
        public SolidBrush bLabelColor;
    }
}
