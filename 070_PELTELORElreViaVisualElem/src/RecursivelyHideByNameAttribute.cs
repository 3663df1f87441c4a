using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The attribute 'RecursivelyHideByName' of an element or of a member of its description: the
	/// names, separated by '|', of the members below it that the property tree hides.
	/// </summary>
	internal static class RecursivelyHideByNameAttribute
	{
		internal const string Name = "RecursivelyHideByName";

		internal static bool TryGetRecursivelyHideByNameAttributeValue(this ITypeNode tn, out string stValue)
		{
			stValue = tn.Attributes != null && tn.Attributes.HasAttribute(Name) ? tn.Attributes.GetAttributeValue(Name) : null;
			return stValue != null;
		}

		internal static bool TryGetRecursivelyHideByNameAttributeValue(this IVisualElementIdentification5 veIdent, out string stValue)
		{
			stValue = veIdent.HasAttribute(Name) ? veIdent.GetAttributeValue(Name) : null;
			return stValue != null;
		}
	}
}
