using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The font flags and text alignment of the paint stream.</summary>
	public static class FontCommandHelper
	{
		/// <summary>
		/// Bits 0-3: italic, bold, underline, strike-out; the bits above are the additional styles (the weights).
		/// </summary>
		public static FontStyle GetFontFlags(uint dwFlags, ref FontStyleFlags additional)
		{
			FontStyle style = FontStyle.Regular;
			if ((dwFlags & 1) != 0)
				style |= FontStyle.Italic;
			if ((dwFlags & 2) != 0)
				style |= FontStyle.Bold;
			if ((dwFlags & 4) != 0)
				style |= FontStyle.Underline;
			if ((dwFlags & 8) != 0)
				style |= FontStyle.Strikeout;
			additional = (FontStyleFlags)((dwFlags >> 4) & 0xFFFF);
			return style;
		}

		/// <summary>Alignment bit 0 centres the text, bit 1 aligns it right, else left.</summary>
		public static HorizontalAlignment GetTextAlignment(ushort alignment)
		{
			if ((alignment & 1) != 0)
				return HorizontalAlignment.Center;
			if ((alignment & 2) != 0)
				return HorizontalAlignment.Right;
			return HorizontalAlignment.Left;
		}
	}
}
