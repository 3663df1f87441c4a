using _3S.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>Processes the frames' visualizations met in a type-node tree, with the factory that makes them.</summary>
	internal class VisualizationNodeProcessor
	{
		private IVisualisationFactory _factory;
		private VisualisationFactoryCreateArguments _createArguments;

		internal void Initialize(IVisualisationFactory factory, VisualisationFactoryCreateArguments createArguments)
		{
			_factory = factory;
			_createArguments = createArguments;
		}
	}
}
