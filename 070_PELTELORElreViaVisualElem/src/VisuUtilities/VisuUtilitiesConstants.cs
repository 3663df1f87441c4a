/*
 * Holds the string and integer constants used when handling visual element type nodes. They cover
 * attribute names and a few of their values, the IEC font structure name, the IEC member names of
 * the input handler and frame references, and three sort flag values. Code compares against these
 * texts exactly, so changing a value changes which attributes or members match.
 */
namespace VisuUtilities
{
	internal static class AttributeValues
	{
		internal static class AssignDestination
		{
			public const string Update = "Update";
		}

		internal static class EditorType
		{
			public const string Color = "Color";
		}
	}

	internal static class Attributes
	{
		public const string EditorType = "EditorType";
		public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
		public const string Assigndestination = "Assigndestination";
		public const string ExpressionAllowed = "ExpressionAllowed";
		public const string ConstantOrExpression = "ConstantOrExpression";
		public const string UseTextListLocalization = "UseTextListLocalization";
		public const string Visible = "Visible";
		public const string Html5ControlEditorType = "Html5ControlEditorType";
		public const string EditorTypeText = "EditorType.Text";
		public const string EditorTypeArrayRange = "EditorType.ArrayRange";

		/// <summary>
		/// Attribute values are strings, so these are capitalized texts, not bool values.
		/// </summary>
		internal static class Boolean
		{
			public const string True = "True";
			public const string False = "False";
		}
	}

	internal static class IecStructureNames
	{
		public const string Font = "VisuStructFont";
	}

	internal static class IecVisualElemMemberConstants
	{
		public const string InputHandler = "m_pInputHandler";
		public const string FrameReferences = "m_References";
	}

	internal static class TypeNodeSortFlags
	{
		public const int SORT_FLAG_ELEMENT_NAME = 10;
		public const int SORT_FLAG_ELEMENT_TYPE = 20;
		public const int SORT_FLAG_FRAME_REFERENCES = 80;
	}

}
