// Stand-in for the host platform: the settings of an axis system: value ranges (frontiers), pens,
// ticks and axis descriptions.
using System.Drawing;

namespace _3S.ElreVia._PlotLib
{
    /// <summary>
    /// Copy is shallow: a copy shares its frontier arrays, pens, fonts, converters and subdivision
    /// arrays.
    /// </summary>
    public class AxisSystemConfigClass
    {
        public object[] XFrontiers = { 0.0, 1.0 };
        public object[] YFrontiers = { 0.0, 1.0 };
        public int nForceFrontiers;
        public Point pDirection;
        public Point pPosition;
        public Pen pPen = Pens.Black;
        public PlotLibTypeConverter tcConverterX = new PlotLibTypeConverter();
        public PlotLibTypeConverter tcConverterY = new PlotLibTypeConverter();
        public int nPaintArrow;
        public int nArrowSize;
        public Font fDescriptionXFont;
        public Font fDescriptionYFont;
        public string stDescriptionXText;
        public string stDescriptionYText;
        public int nDescriptionXStyle;
        public int nDescriptionYStyle;
        public SubDivisionConfigClass[] psubX;
        public SubDivisionConfigClass[] psubY;

        public AxisSystemConfigClass Copy() => (AxisSystemConfigClass)MemberwiseClone();
    }
}
