namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The toolbox categories a repository predefines, each a path of names joined by '|'.</summary>
	public interface IPredefinedCategories
	{
		/// <summary>The root category of the hotkeys.</summary>
		string HotkeyRootCategory { get; }

		/// <summary>The category of the configured input actions.</summary>
		string ConfiguredInputActionsCategory { get; }
	}
}
