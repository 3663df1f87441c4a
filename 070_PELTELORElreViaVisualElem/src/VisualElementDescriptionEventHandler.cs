using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Delegate to fire when the visual element description has changed.
	/// </summary>
	public delegate void VisualElementDescriptionChangedHandler(object sender, VisualElementDescriptionChangedEventArgs e);

	/// <summary>
	/// Raised when the rectangle of a visual element changes.
	/// </summary>
	public delegate void VisualElementRectangleChangedHandler(object sender, VisualElementRectangleChangedEventArgs e);
}
