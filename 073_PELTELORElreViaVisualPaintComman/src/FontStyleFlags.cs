namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The font style bits of the paint stream beyond the four of GDI+ (kept for font matching).</summary>
	[System.Flags]
	public enum FontStyleFlags : ushort
	{
		None = 0,
	}
}
