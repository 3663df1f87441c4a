/*
 * Holds fixed display colors, each paired with a pen or brush built once when the class is first
 * used and then shared by every caller. Two cycling palettes hand out chart and graph series
 * colors by index. Because the brush fields are built from the color properties, each brush has
 * the same color that its property returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenveZa.ElreVia.DralaTia
{
    public static class ColorScheme
    {
        #region Fields

        /// <summary>
        /// Every pen and brush here is one shared static instance handed out by the matching
        /// property.
        /// </summary>
        private static Pen _graphGridColorPen = new Pen(GraphGridColor);

        private static SolidBrush _alternateHighlightBackColorBrush = new SolidBrush(AlternateHighlightBackColor);
        /// <summary>
        /// Chart palette of thirteen colors, reached through GetChartColor.
        /// </summary>
        private static List<Color> _chartColors = new List<Color>() { Color.FromArgb(106, 61, 154), Color.FromArgb(202, 178, 214), Color.FromArgb(51, 160, 44), Color.FromArgb(178, 223, 138), Color.FromArgb(227, 26, 28), Color.FromArgb(251, 154, 153), Color.FromArgb(177, 89, 40), Color.FromArgb(255, 127, 0), Color.FromArgb(180, 150, 160), Color.FromArgb(253, 191, 111), Color.FromArgb(255, 255, 153), Color.FromArgb(166, 206, 227), Color.FromArgb(21, 110, 170) };
        private static SolidBrush _disabledColorBrush = new SolidBrush(DisabledColor);
        private static SolidBrush _emptyColorBrush = new SolidBrush(EmptyColor);
        private static SolidBrush _graphBackColorBrush = new SolidBrush(GraphBackColor);
        /// <summary>
        /// Graph palette of five colors, reached through GetGraphColor.
        /// </summary>
        private static List<Color> _graphColors = new List<Color>() { Color.FromArgb(21, 110, 170), Color.FromArgb(51, 160, 44), Color.FromArgb(227, 26, 28), Color.FromArgb(255, 127, 0), Color.FromArgb(106, 61, 154) };
        private static SolidBrush _highlightBackColorBrush = new SolidBrush(HighlightBackColor);
        private static SolidBrush _highlightSubtitleForeColorBrush = new SolidBrush(HighlightSubtitleForeColor);
        private static SolidBrush _highlightTextForeColorBrush = new SolidBrush(HighlightTextForeColor);
        private static SolidBrush _subtitleForeColorBrush = new SolidBrush(SubtitleForeColor);
        private static SolidBrush _textForeColorBrush = new SolidBrush(TextForeColor);
        private static SolidBrush _titleForeColorBrush = new SolidBrush(TitleForeColor);

        #endregion
        #region Properties

        public static Color AlternateHighlightBackColor => Color.Blue;

        public static SolidBrush AlternateHighlightBackColorBrush => _alternateHighlightBackColorBrush;

        public static Color DisabledColor => Color.Gray;

        public static SolidBrush DisabledColorBrush => _disabledColorBrush;

        public static Color EmptyColor => Color.FromArgb(225, 225, 225);

        public static SolidBrush EmptyColorBrush => _emptyColorBrush;

        public static Color GraphBackColor => Color.White;

        public static SolidBrush GraphBackColorBrush => _graphBackColorBrush;

        public static Color GraphForeColor => Color.DodgerBlue;

        public static Color GraphGridColor => Color.LightGray;

        public static Pen GraphGridColorPen => _graphGridColorPen;

        public static Color HighlightBackColor => Color.DodgerBlue;

        public static SolidBrush HighlightBackColorBrush => _highlightBackColorBrush;

        public static Color HighlightSubtitleForeColor => Color.WhiteSmoke;

        public static SolidBrush HighlightSubtitleForeColorBrush => _highlightSubtitleForeColorBrush;

        public static Color HighlightTextForeColor => Color.WhiteSmoke;

        public static SolidBrush HighlightTextForeColorBrush => _highlightTextForeColorBrush;

        public static Color SubtitleForeColor => Color.FromArgb(150, 150, 150);

        public static SolidBrush SubtitleForeColorBrush => _subtitleForeColorBrush;

        public static Color TextForeColor => Color.FromArgb(75, 75, 75);

        public static SolidBrush TextForeColorBrush => _textForeColorBrush;

        public static Color TitleForeColor => Color.DodgerBlue;

        public static SolidBrush TitleForeColorBrush => _titleForeColorBrush;

        #endregion
        #region Functionality

        /// <summary>
        /// A negative index gives Transparent. Other indexes wrap around the thirteen colors: index
        /// 15 gives 15 % 13 = 2, the third entry (51, 160, 44).
        /// </summary>
        public static Color GetChartColor(int index)
        {
            if (index < 0)
            {
                return Color.Transparent;
            }

            if (index < _chartColors.Count)
            {
                return _chartColors[index];
            }

            // Reached only when index is at least the count; the remainder restarts the cycle.
            return _chartColors[index % _chartColors.Count];
        }

        /// <summary>
        /// Same scheme over five colors: index 7 gives 7 % 5 = 2, the third entry (227, 26, 28); a
        /// negative index gives Transparent.
        /// </summary>
        public static Color GetGraphColor(int index)
        {
            if (index < 0)
            {
                return Color.Transparent;
            }

            if (index < _graphColors.Count)
            {
                return _graphColors[index];
            }

            return _graphColors[index % _graphColors.Count];
        }

        #endregion
    }
}
