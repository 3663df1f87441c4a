using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>Processes the elements of the dynamic arrays met in a type-node tree, for the visualization being made.</summary>
	internal class DynamicArrayProcessor : IDynamicArrayProcessorDelegate
	{
		private IVisualisationFactoryCreateArguments _createArguments;

		public void Initialize(IVisualisationFactoryCreateArguments createArguments)
		{
			_createArguments = createArguments;
		}
	}
}
