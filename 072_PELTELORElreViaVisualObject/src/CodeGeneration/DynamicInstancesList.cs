using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The language-model variant of the dynamic instances: an animation pointer's instance comes out as an
	/// expression.
	/// </summary>
	internal class DynamicInstancesList : DynamicInstancesList_Base
	{
		internal DynamicInstancesList(CodeGenContext context, ComplexElementInitialization_Base complexElementInit)
			: base(context, complexElementInit)
		{
		}

		/// <summary>
		/// The structure instance the animation pointer points to: the type's variable, indexed by the
		/// pointer's entry where several pointers share the type; null where the pointer has no instance.
		/// </summary>
		public IExpression GetInstance(IPointerTypeNode node)
		{
			if (node == null)
				return null;

			PointerNodeEntry pne = (PointerNodeEntry)_pointerNodes[node];
			if (pne == null)
				return null;

			TypeEntry te = (TypeEntry)_typeEntries[pne.type];
			if (te == null)
				return null;

			LanguageModelHelper lmHelp = _context.LMHelp;
			if (te.count > 1)
				return lmHelp.Builder.CreateIndexAccessExpression(null, lmHelp.CreateVarExpr(te.name),
					lmHelp.Builder.CreateLiteralExpression(null, (long)pne.index));

			return lmHelp.CreateVarExpr(te.name);
		}
	}
}
