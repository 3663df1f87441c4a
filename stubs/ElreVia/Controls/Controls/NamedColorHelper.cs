// Stand-in for the host platform: a named style color as values hold it: { canonical name, color }.
using System;
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public static class NamedColorHelper
    {
        /// <summary>Whether the value is a named color: its canonical name and its color (or ARGB value).</summary>
        public static bool IsNamedColor(object value)
        {
            return value is object[] named && named.Length == 2 && named[0] is string && (named[1] is Color || named[1] is int || named[1] is uint);
        }

        public static string GetCanonicalName(object[] namedColor)
        {
            return (string)namedColor[0];
        }

        /// <summary>The color the named color stands for where the style has no entry of that name.</summary>
        public static Color GetColor(object[] namedColor)
        {
            object color = namedColor[1];
            return color is Color c ? c : Color.FromArgb(unchecked((int)Convert.ToUInt32(color is int i ? unchecked((uint)i) : color)));
        }
    }
}
