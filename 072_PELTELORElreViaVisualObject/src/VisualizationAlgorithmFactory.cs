using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Creates the host's search of visualizations and objects by name (the download asks it for a text list's namespace).</summary>
	internal static class VisualizationAlgorithmFactory
	{
		internal static IVisualObjectSearchAlgorithms CreateAlgorithm() => APEnvironment.CreateVisualObjectSearchAlgorithms();
	}
}
