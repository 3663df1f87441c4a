using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// What the visualization's constraint checks share: the host's first Init, whether only elements are checked, the
	/// check of a type node of an element, and the position of a finding (the element and its type node).
	/// </summary>
	internal abstract class BaseConstraintChecker : IVisualConstraintChecker
	{
		public abstract void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler);

		public abstract bool CheckOnlyElement();

		public abstract void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID);

		protected VisualSourcePosition GetSourcePosition(int iElemIndexOrID, ITypeNode node)
		{
			VisualSourcePosition pos = APEnvironment.CreateVisualSourcePosition();
			pos.CompilePosition = true;
			pos.ElementNumber = (short)iElemIndexOrID;
			if (node != null)
				pos.TypeNodeId = node.IdNumber;
			return pos;
		}
	}
}
