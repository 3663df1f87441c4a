namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// A font that carries the styles beyond System.Drawing.FontStyle (the paint stream's font flags).
	/// </summary>
	public interface IAdditionalFontStyle
	{
		FontStyleFlags AdditionalFontStyle { get; set; }
	}
}
