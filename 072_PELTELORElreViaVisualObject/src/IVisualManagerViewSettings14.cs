namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The visual manager's settings of the numpad/keypad that opens for every input (the part's own: its type is the
	/// part's GlobalOpenNumpadKeypadType), written from its callers.
	/// </summary>
	internal interface IVisualManagerViewSettings14
	{
		GlobalOpenNumpadKeypadType GlobalOpenNumpadKeypadType { get; }

		/// <summary>The pad's position (expressions), where the type places it at a position.</summary>
		string PositionX { get; }

		string PositionY { get; }
	}
}
