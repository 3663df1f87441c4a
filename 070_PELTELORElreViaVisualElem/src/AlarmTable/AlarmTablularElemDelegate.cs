/*
 * Base delegate for the alarm table and alarm banner, whose subclasses supply only the default
 * height. After creation it sets the element's size and seeds two columns: last timestamp at width
 * 120 and message at width 270, both selected, with centered text in the first column. A column
 * inserted later gets width 60, an empty title, centered text and a selected flag. The remaining
 * interface hooks do nothing or return false or null.
 */
using System;
using System.Collections;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	internal abstract class AlarmTablularElemDelegate : IVisualElemDelegate2, IVisualElemDelegate
	{
		/// <summary>
		/// Parallel to the widths below: index i gives column i's type and width. Both arrays must
		/// keep the same length, because SetValues pairs values by index and stops at the shorter
		/// count.
		/// </summary>
		private static readonly string[] DEFAULT_COLUMN_TYPES = new string[] { "TIMESTAMP_LAST", "MESSAGE" };
		private static readonly short[] DEFAULT_COLUMN_WIDTHS = new short[] { 120, 270 };

		internal abstract int DefaultElementHeight { get; }

		public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
		{
			// Called only for its effect. The returned member is discarded.
			visualElemMemberProvider.GetVisualElemMember("ComplexElementCall", true, " ");
			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", DefaultElementHeight);
			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", 450);

			// Column defaults are applied only when a TableColumns node and a dynamic array below
			// it are found. Otherwise only the complex call and the size are set.
			ITypeNode columnRootNode = FindColumnRootNode(visualElemMemberProvider);
			IDynamicArrayNode arrayNode = FindDynamicArrayNode(columnRootNode);
			if (arrayNode != null)
			{
				ITypeNode arrayTypeNode = (ITypeNode)arrayNode;
				SetDefaultValue(visualElemMemberProvider, arrayTypeNode.Parent.CompletePath, arrayTypeNode.Parent);
				// Creates one child for each default column type, so that indices 0 and 1 exist
				// before the loop and the SetValues calls below address them.
				arrayNode.AddChildren(DEFAULT_COLUMN_TYPES.Length);

				for (int i = 0; i < DEFAULT_COLUMN_TYPES.Length; i++)
				{
					string stPath = string.Format("Columns.Column.[{0}].Selected", i);
					SetDefaultValue(visualElemMemberProvider, stPath, true);
				}

				// The nodes ending in "].DataType" receive the type names in the order they are
				// found.
				SetValues(Utilities.FindTypeNodesByPathSuffix(arrayTypeNode, "].DataType"), DEFAULT_COLUMN_TYPES, visualElemMemberProvider);
				SetValues(Utilities.FindTypeNodesByPathSuffix(arrayTypeNode, "].Width"), DEFAULT_COLUMN_WIDTHS, visualElemMemberProvider);
				// With a single value, iCount = min(matches, 1) = 1, so only the first column
				// found gets HCENTER.
				SetValues(Utilities.FindTypeNodesByPathSuffix(arrayTypeNode, "].TextAlignment"), new string[] { "HCENTER" }, visualElemMemberProvider);
			}
		}

		public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
		{
		}

		public Hashtable AfterCreatePropertyTree(Hashtable subelements, Guid guidOwningObject, Hashtable htObject2PropertyViewNode, IVisualElem caller)
		{
			return subelements;
		}

		public void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem)
		{
		}

		public bool NeedsAfterSerialize()
		{
			return false;
		}

		public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
		{
		}

		public object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider)
		{
			return null;
		}

		public IInputEvent[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem)
		{
			return null;
		}

		public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
		{
			return false;
		}

		public void DynamicArrayChildInserted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child)
		{
			// Each single-value array sets only the first matching node inside the inserted child.
			SetValues(Utilities.FindTypeNodesByPathSuffix(child, "].Width"), new short[] { 60 }, visualElemMemberProvider);
			SetValues(Utilities.FindTypeNodesByPathSuffix(child, "].Title.pstColumnTitle"), new string[] { string.Empty }, visualElemMemberProvider);
			SetValues(Utilities.FindTypeNodesByPathSuffix(child, "].TextAlignment"), new string[] { "HCENTER" }, visualElemMemberProvider);

			ITypeNode[] selectedNodes = Utilities.FindTypeNodesByPathSuffix(child, "].Selected");
			if (selectedNodes != null)
			{
				foreach (ITypeNode node in selectedNodes)
				{
					IBasicTypeNode basicNode = node as IBasicTypeNode;
					if (basicNode != null)
					{
						// Unlike SetValues, this passes true rather than the value as the third
						// argument.
						IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(((ITypeNode)basicNode).CompletePath, true, true);
						if (member != null)
							member.Value = true;
					}
				}
			}
		}

		public void DynamicArrayChildDeleted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex)
		{
		}

		/// <summary>
		/// The value is assigned again after the lookup, so an existing member is overwritten as
		/// well.
		/// </summary>
		private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue)
		{
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
			if (member != null)
				member.Value = initValue;
		}

		/// <summary>
		/// Works only when the provider is a GenericVisualElem. The first type node carrying the
		/// TableColumns attribute wins.
		/// </summary>
		private ITypeNode FindColumnRootNode(IVisualElemMemberProvider visualElemMemberProvider)
		{
			GenericVisualElem elem = visualElemMemberProvider as GenericVisualElem;
			if (elem != null)
			{
				ITypeNode[] typeNodes = elem.DescriptionTree.TypeNodes;
				if (typeNodes != null)
				{
					foreach (ITypeNode node in typeNodes)
					{
						if (node.Attributes.HasAttribute("TableColumns"))
							return node;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first direct child that is a dynamic array, or null.
		/// </summary>
		private IDynamicArrayNode FindDynamicArrayNode(ITypeNode columnRootNode)
		{
			if (columnRootNode != null)
			{
				foreach (ITypeNode child in (IEnumerable)columnRootNode)
				{
					if (child is IDynamicArrayNode)
						return (IDynamicArrayNode)child;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes each value both to the type node and to the element member at the node's complete
		/// path. This version sets the node before looking up the member.
		/// </summary>
		private void SetValues(ITypeNode[] nodes, object[] values, IVisualElemMemberProvider visualElemMemberProvider)
		{
			if (nodes == null)
				return;
			int iCount = Math.Min(nodes.Length, values.Length);
			for (int i = 0; i < iCount; i++)
			{
				IBasicTypeNode basicNode = nodes[i] as IBasicTypeNode;
				if (basicNode != null)
				{
					basicNode.Value = values[i];
					IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(((ITypeNode)basicNode).CompletePath, true, values[i]);
					if (member != null)
						member.Value = values[i];
				}
			}
		}

		/// <summary>
		/// A separate overload is needed because a short[] cannot be passed as object[]: array
		/// covariance does not cover value types. This version looks up the member before setting
		/// the node.
		/// </summary>
		private void SetValues(ITypeNode[] nodes, short[] values, IVisualElemMemberProvider visualElemMemberProvider)
		{
			if (nodes == null)
				return;
			int iCount = Math.Min(nodes.Length, values.Length);
			for (int i = 0; i < iCount; i++)
			{
				IBasicTypeNode basicNode = nodes[i] as IBasicTypeNode;
				if (basicNode != null)
				{
					IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(((ITypeNode)basicNode).CompletePath, true, values[i]);
					basicNode.Value = values[i];
					if (member != null)
						member.Value = values[i];
				}
			}
		}
	}
}
