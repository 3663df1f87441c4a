namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Tags of the events that the editor sends to the controller's visualization besides mouse (2, 4, 16) and key
	/// (128, 256, 257) events and the input box and tooltip answers (512, 513).
	/// </summary>
	public enum VisuEventTag : uint
	{
		VISUEVENT_MONITORING = 1,
		VISUEVENT_INVALIDATING = 8
	}
}
