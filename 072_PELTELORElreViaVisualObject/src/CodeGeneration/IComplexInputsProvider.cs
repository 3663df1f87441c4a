using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Gives the complex inputs (input function blocks) of the element that owns a type node, for the code
	/// generation that walks the type nodes of several elements at once (a table's columns).
	/// </summary>
	public interface IComplexInputsProvider
	{
		/// <summary>The complex inputs of the element owning the node, or null.</summary>
		IComplexInput[] DetermineComplexInputs(IBasicTypeNode node);
	}
}
