// Stand-in for the host platform: turns axis values into label text.
using System.Globalization;

namespace _3S.ElreVia._PlotLib
{
    public class PlotLibTypeConverter
    {
        public virtual string ToLabel(double dValue) => dValue.ToString("G6", CultureInfo.CurrentCulture);
    }
}
