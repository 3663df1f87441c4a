/*
 * String constants for attribute names, kept in Attributes, and for attribute values, kept in
 * AttributeValues. The values are grouped in nested classes that share names with entries in
 * Attributes.
 */
using System;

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
		public const string Assigndestination = "Assigndestination"; // do not adjust the mispelling, existing code exists and tests depend on it!
		public const string ExpressionAllowed = "ExpressionAllowed";
		public const string ConstantOrExpression = "ConstantOrExpression";
		public const string UseTextListLocalization = "UseTextListLocalization";
		public const string Visible = "Visible";
		public const string Html5ControlEditorType = "Html5ControlEditorType";

		/// <summary>
		/// These dotted strings are separate from the plain "EditorType" name above.
		/// </summary>
		public const string EditorTypeText = "EditorType.Text";
		public const string EditorTypeArrayRange = "EditorType.ArrayRange";

		/// <summary>
		/// Capitalised the same way bool.ToString() writes booleans.
		/// </summary>
		internal static class Boolean
		{
			public const string True = "True";
			public const string False = "False";
		}
	}
}
