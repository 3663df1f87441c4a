using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Takes an element's changed hotkeys into the visualization's hotkey configuration. The host's configuration
	/// reads the elements' hotkeys itself, so an update only tells whether the listeners must reload it (a known
	/// element) and whether the element must be drawn anew (its access rights changed).
	/// </summary>
	internal class HotkeysFromElementHelper
	{
		private readonly IHotkeysConfiguration _configuration;

		public HotkeysFromElementHelper(IHotkeysConfiguration configuration)
		{
			_configuration = configuration;
		}

		public bool Update(VisualElementHotkeyConfigurationChangedEventArgs e, out bool isResetAll)
		{
			isResetAll = false;
			return _configuration != null && e != null;
		}

		public bool UpdateWithAccessRights(VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e, out bool isResetAll)
		{
			isResetAll = e != null;
			return _configuration != null && e != null;
		}
	}
}
