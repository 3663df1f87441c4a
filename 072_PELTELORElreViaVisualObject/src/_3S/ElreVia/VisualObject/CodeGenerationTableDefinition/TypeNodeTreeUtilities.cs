using System;
using System.Collections.Generic;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace _3S.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// A table's columns in its type-node tree: the table keeps them below "Columns" (a structure of the dynamic
	/// array "Column", one node "[n]" a column, and "iColumnCount"), in its description tree or as the value of its
	/// member "Columns". A column says whether it is shown ("Selected"), whether its cells show its template
	/// ("UseTemplate"; the template's values below "Template") and the data it shows: its "Variable", an expression
	/// that names the row by the token INDEX (e.g. PLC_PRG.arrData[INDEX].iValue).
	/// </summary>
	internal static class TypeNodeTreeUtilities
	{
		/// <summary>The token that stands for the row in a column's variable.</summary>
		internal const string ROW_INDEX_TOKEN = "INDEX";

		private const string COLUMNS = "Columns";

		private const string COLUMN_ARRAY = "Column";

		/// <summary>What a column's variable for one row is read with: the column (selected and visible index), the
		/// row (an expression or a number), the cell (0: first, 1: second), the table and its position.</summary>
		internal class ColumnDataInfos
		{
			internal ColumnDataInfos(int iSelectedColumnIndex, int iVisibleColumnIndex, string stRowIndex, int iCellIndex, IVisualElem visuElem, VisualSourcePosition position)
			{
				SelectedColumnIndex = iSelectedColumnIndex;
				VisibleColumnIndex = iVisibleColumnIndex;
				RowIndex = stRowIndex;
				CellIndex = iCellIndex;
				VisuElem = visuElem;
				Position = position;
			}

			internal int SelectedColumnIndex { get; }

			/// <summary>The column's index among the shown ones; -1 where the caller gives none.</summary>
			internal int VisibleColumnIndex { get; }

			internal string RowIndex { get; }

			internal int CellIndex { get; }

			internal IVisualElem VisuElem { get; }

			/// <summary>The table's position in the visualization; null: the variable carries no position.</summary>
			internal VisualSourcePosition Position { get; }
		}

		/// <summary>The node of the table's column (its index in the Columns array); null where the table has none.</summary>
		internal static IStructuredTypeNode GetColumnNode(int iColumnIndex, IVisualElem visuElem)
		{
			return FindNodeByPath(visuElem, string.Format("{0}.{1}.[{2}]", COLUMNS, COLUMN_ARRAY, iColumnIndex)) as IStructuredTypeNode;
		}

		/// <summary>Whether the column is shown: its "Selected" is TRUE.</summary>
		internal static bool IsColumnNodeSelected(IStructuredTypeNode columnNode)
		{
			return true.Equals(GetChildValue(columnNode, "Selected"));
		}

		/// <summary>Whether the column's cells show its template: its "UseTemplate" is TRUE.</summary>
		internal static bool IsTemplateSelected(IStructuredTypeNode columnNode)
		{
			return true.Equals(GetChildValue(columnNode, "UseTemplate"));
		}

		/// <summary>
		/// Whether the column's template uses the variable (a member of the cell, e.g. m_pDynamicText): a text is set
		/// at or below the template's node of that name.
		/// </summary>
		internal static bool IsVariableUsed(IStructuredTypeNode columnNode, string stVariable)
		{
			ITypeNode template = FindChild(columnNode, "Template");
			ITypeNode variable = FindChild(template, stVariable);
			return variable != null && HasValue(variable);
		}

		/// <summary>The first node at or below the node whose path ends with the suffix; null where none does.</summary>
		internal static ITypeNode FindNodeByPathSuffix(ITypeNode node, string stSuffix)
		{
			if (node == null)
				return null;
			var stack = new Stack<ITypeNode>(new[] { node });
			while (stack.Count > 0)
			{
				ITypeNode current = stack.Pop();
				if (current.CompletePath != null && current.CompletePath.EndsWith(stSuffix, StringComparison.Ordinal))
					return current;
				for (int i = current.ChildCount - 1; i >= 0; i--)
					stack.Push(current.GetChild(i));
			}
			return null;
		}

		/// <summary>
		/// The column's variable as the table gives it, the row named by the token INDEX; empty where the column
		/// names none. The visible index does not change it.
		/// </summary>
		internal static string GetColumnDataVariable(int iSelectedColumnIndex, int iVisibleColumnIndex, IVisualElem visuElem)
		{
			string stPath = string.Format("{0}.{1}.[{2}].Variable", COLUMNS, COLUMN_ARRAY, iSelectedColumnIndex);
			object value = visuElem.GetVisualElemMember(stPath)?.Value ?? (FindNodeByPath(visuElem, stPath) as IBasicTypeNode)?.Value;
			return value == null ? string.Empty : value.ToString().Trim();
		}

		/// <summary>
		/// The column's variable for the row of the infos (the token INDEX replaced through the table's delegate); a
		/// combo box's column without a variable of its own shows the row of the data array that the node holds
		/// (array[INDEX]). The variable with the token goes to the cell data statements (where given), one a column in
		/// the order asked. With a position, the position pragma goes before the variable (the node's id in it where a
		/// node gives the data array). Empty where the column has no variable.
		/// </summary>
		internal static string GetColumnDataVariable(ColumnDataInfos infos, ITableComplexElementDelegate5 tableDelegate, ITypeNode comboboxDataArrayNode, List<string> cellDataUpdateStatements)
		{
			string stVariable = GetColumnDataVariable(infos.SelectedColumnIndex, infos.VisibleColumnIndex, infos.VisuElem);
			ITypeNode positionNode = null;
			if (string.IsNullOrEmpty(stVariable) && comboboxDataArrayNode is IBasicTypeNode arrayNode)
			{
				string stArray = (arrayNode.Value ?? infos.VisuElem.GetVisualElemMember(arrayNode.CompletePath)?.Value)?.ToString().Trim();
				if (!string.IsNullOrEmpty(stArray))
				{
					stVariable = stArray + "[" + ROW_INDEX_TOKEN + "]";
					positionNode = arrayNode;
				}
			}
			if (string.IsNullOrEmpty(stVariable))
				return string.Empty;

			if (infos.Position != null)
			{
				var position = (VisualSourcePosition)infos.Position.Clone();
				if (positionNode != null)
					position.SetTypeNodeId(positionNode.IdNumber);
				stVariable = position.PositionPragma + stVariable;
			}
			cellDataUpdateStatements?.Add(stVariable);
			return tableDelegate.ReplaceTokenInString(stVariable, ROW_INDEX_TOKEN, infos.RowIndex);
		}

		/// <summary>The node at the path in the table's description tree, else in the value of its member at the path's
		/// first name (the table keeps its columns there); null where neither has one.</summary>
		private static ITypeNode FindNodeByPath(IVisualElem visuElem, string stPath)
		{
			ITypeNodeTree tree = visuElem.DescriptionTree;
			if (tree != null && tree.TypeNodes != null)
			{
				foreach (ITypeNode top in tree.TypeNodes)
				{
					ITypeNode found = FindNodeAtPath(top, stPath);
					if (found != null)
						return found;
				}
			}
			string stFirst = stPath.Split('.')[0];
			return FindNodeAtPath(visuElem.GetVisualElemMember(stFirst)?.Value as ITypeNode, stPath);
		}

		private static ITypeNode FindNodeAtPath(ITypeNode node, string stPath)
		{
			while (node != null)
			{
				if (node.CompletePath == stPath)
					return node;
				ITypeNode next = null;
				for (int i = 0; i < node.ChildCount && next == null; i++)
				{
					ITypeNode child = node.GetChild(i);
					if (stPath.StartsWith(child.CompletePath + ".", StringComparison.Ordinal) || stPath == child.CompletePath)
						next = child;
				}
				node = next;
			}
			return null;
		}

		private static ITypeNode FindChild(ITypeNode node, string stName)
		{
			if (node == null)
				return null;
			for (int i = 0; i < node.ChildCount; i++)
			{
				if (node.GetChild(i).Name == stName)
					return node.GetChild(i);
			}
			return null;
		}

		private static object GetChildValue(ITypeNode node, string stName)
		{
			return (FindChild(node, stName) as IBasicTypeNode)?.Value;
		}

		/// <summary>Whether the node or a node below it holds a text that is not empty (a variable, a text list, an index).</summary>
		private static bool HasValue(ITypeNode node)
		{
			if (node is IBasicTypeNode basic && basic.Value is string stValue && stValue.Length > 0)
				return true;
			for (int i = 0; i < node.ChildCount; i++)
			{
				if (HasValue(node.GetChild(i)))
					return true;
			}
			return false;
		}
	}
}
