using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>Makes the visualizations of converted code (the frames' visualizations of an element).</summary>
	internal class VisualisationFactory : IVisualisationFactory
	{
	}
}
