// Written from its callers in the visual editor (VisualEditor.MouseHandling.cs, VisualEditor.PropertyView.cs): the state of an object
// or area drag. "No drag" is asked for under both names, NONE and IDLE, so they are one state.
namespace PELTELOR.ElreVia.VisualEditor
{
	internal enum DragType
	{
		NONE = 0,
		IDLE = NONE,
		/// <summary>The mouse went down; nothing has moved yet.</summary>
		START,
		/// <summary>The mouse moves with the button down.</summary>
		MOVE
	}
}
