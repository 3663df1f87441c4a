using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The type-node tree of an element type as its descriptor (the type's signature, found in the
	/// open projects' applications and libraries) describes it, shared by the elements of the type.
	/// </summary>
	internal sealed class OptimizedTypeNodeTree : TypeNodeTree
	{
		private OptimizedTypeNodeTree(ISignature sign)
			: base(sign)
		{
		}

		/// <summary>The tree of the element type; null where no signature of that name is found.</summary>
		internal static OptimizedTypeNodeTree TreeForElement(string stTypeName)
		{
			if (string.IsNullOrEmpty(stTypeName))
				return null;
			ISignature sign = LanguageModelUtilities.FindSignatureGlobally(stTypeName);
			return sign == null ? null : new OptimizedTypeNodeTree(sign);
		}
	}
}
