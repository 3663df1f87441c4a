// Stand-in for the host platform: how a graph is drawn: its pen, and its type (6: each value as a
// point mark; otherwise a line through the values).
using System.Drawing;

namespace _3S.ElreVia._PlotLib
{
    public class GraphTypeConfigClass
    {
        public Pen pPen = Pens.Black;
        public int nType;
    }
}
