namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The font style bits of the paint stream: the four of GDI+ and the weights beyond bold (kept for font matching).</summary>
	[System.Flags]
	public enum FontStyleFlags : ushort
	{
		None = 0,
		Normal = None,
		// The paint stream's own bits (as System.Drawing.FontStyle has them).
		Italic = 0x1,
		Bold = 0x2,
		Underline = 0x4,
		StrikeOut = 0x8,
		// The font weights beyond bold.
		Light = 0x10,
		Medium = 0x20,
		Black = 0x40,
		ItalicBit = Italic,
		BoldBit = Bold,
		LightBit = Light,
		MediumBit = Medium,
		BlackBit = Black,
	}
}
