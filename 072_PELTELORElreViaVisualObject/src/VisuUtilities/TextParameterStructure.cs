using _3S.ElreVia.VisualElem;

namespace VisuUtilities
{
	/// <summary>
	/// A text that a frame passes to a visualization through its interface: the element's text member (of type pstText)
	/// whose value the frame's interface variable gives, and beside it the member of its text id.
	/// </summary>
	internal static class TextParameterStructure
	{
		/// <summary>The type of the text member.</summary>
		internal const string TEXT_TYPE = "pstText";

		/// <summary>What the path of the text member is followed by in the path of its text id's member.</summary>
		internal const string TEXT_ID_SUFFIX = "Id";

		/// <summary>The attribute that names the variable the frame's interface generates for the member.</summary>
		internal const string VARIABLE_NAME_TO_GENERATE = "VariableNameToGenerate";

		/// <summary>Whether the node is a text member (of type pstText) that a frame's interface variable gives.</summary>
		internal static bool IsTextFrameInterfaceParameter(ITypeNode typeNode) =>
			typeNode != null && string.Equals(typeNode.Type?.Name, TEXT_TYPE, System.StringComparison.OrdinalIgnoreCase)
			&& typeNode.Attributes != null && typeNode.Attributes.HasAttribute(VARIABLE_NAME_TO_GENERATE);
	}
}
