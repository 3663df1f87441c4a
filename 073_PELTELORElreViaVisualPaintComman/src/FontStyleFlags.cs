namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The font style bits of the paint stream beyond the four of GDI+ (kept for font matching), and the element's font flags.</summary>
	[System.Flags]
	public enum FontStyleFlags : ushort
	{
		None = 0,
		/// <summary>The weights the visual state matches target fonts by (069's VisuState).</summary>
		Light = 1,
		Medium = 2,
		Black = 4,
		/// <summary>The styles of System.Drawing.FontStyle, as the element's font flags carry them (070).</summary>
		Bold = 8,
		Italic = 16,
		Underline = 32,
		StrikeOut = 64,
		Normal = None,
		LightBit = Light,
		MediumBit = Medium,
		BlackBit = Black,
		BoldBit = Bold,
		ItalicBit = Italic,
	}
}
