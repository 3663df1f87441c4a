namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Hands the position of the element being generated to the visitors that generate its code (written from the
	/// table's init provider, which sets it to its element's position).
	/// </summary>
	internal class PositionProvider
	{
		/// <summary>The position set last; null before.</summary>
		public VisualSourcePosition Position { get; private set; }

		public void SetSourcePosition(VisualSourcePosition position)
		{
			Position = position;
		}
	}
}
