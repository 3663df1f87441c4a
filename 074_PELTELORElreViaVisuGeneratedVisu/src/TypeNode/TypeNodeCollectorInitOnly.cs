using _3S.ElreVia.ExpressionEvaluation;
using _3S.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>Collects the assignments of an element's initialization only: its constant values.</summary>
	public class TypeNodeCollectorInitOnly : TypeNodeCollectorComplete
	{
		public TypeNodeCollectorInitOnly(IVisualisationFactoryCreateArguments createArguments)
		{
			Initialize(createArguments, null, EvaluationType.Default);
		}

		protected override bool IsCollectingInitAssignmentsOnly() => true;
	}
}
