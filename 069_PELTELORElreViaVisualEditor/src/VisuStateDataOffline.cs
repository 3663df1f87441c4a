using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The state the paint commands keep on the offline renderer: whether a text too large for its box gets a smaller font.</summary>
	internal class VisuStateDataOffline : IVisuStateData2
	{
		public bool AutoFontSizeReduction { get; set; }
	}
}
