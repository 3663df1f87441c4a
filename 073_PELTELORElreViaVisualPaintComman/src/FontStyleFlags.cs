namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The font style bits of the paint stream beyond the four of GDI+ (kept for font matching).</summary>
	[System.Flags]
	public enum FontStyleFlags : ushort
	{
		None = 0,
		/// <summary>The weights the visual state matches target fonts by (069's VisuState).</summary>
		Light = 1,
		Medium = 2,
		Black = 4,
	}
}
