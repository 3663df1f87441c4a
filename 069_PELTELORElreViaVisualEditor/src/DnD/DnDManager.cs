using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
	/// <summary>
	/// A variable dragged onto an element (its name as text) becomes the element's variable: the first member of the
	/// element that holds a variable gets the dragged one, with the member's unit conversion kept.
	/// </summary>
	internal class DnDManager
	{
		public static readonly DnDManager Instance = new DnDManager();

		private static readonly Regex s_variablePath = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\[[^\]]+\])?(\.[A-Za-z_][A-Za-z0-9_]*(\[[^\]]+\])?)*$");

		/// <summary>Whether the element has a member that holds a variable.</summary>
		public bool SupportsDnD(IVisualElem elem)
		{
			return FindVariableMember(elem) != null;
		}

		/// <summary>Whether the dragged text names a variable (a path such as PLC_PRG.a[1].b); the value is given back trimmed.</summary>
		public bool ValidateDraggedValue(IDataObject data, IMetaObject metaObject, ref string value)
		{
			if (value == null)
				return false;
			value = value.Trim();
			return s_variablePath.IsMatch(value);
		}

		/// <summary>The action that gives the element's variable member the value; null where the element has none.</summary>
		public IUndoableAction ModifyElement(VisualEditor editor, IVisualElem elem, string value)
		{
			IVisualElemMember member = FindVariableMember(elem);
			if (member == null)
				return null;
			var oldValue = (IVariableWithConversion)member.Value;
			return new ModifyVariableMemberAction(editor, elem.Identification, member.Id, oldValue, new DroppedVariable(value, oldValue.Conversion));
		}

		private static IVisualElemMember FindVariableMember(IVisualElem elem)
		{
			if (elem?.DescriptionTree == null)
				return null;
			foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
			{
				IVisualElemMember member = FindVariableMember(elem, node);
				if (member != null)
					return member;
			}
			return null;
		}

		private static IVisualElemMember FindVariableMember(IVisualElem elem, ITypeNode node)
		{
			if (node.ChildCount == 0)
			{
				IVisualElemMember member = elem.GetVisualElemMember(node.CompletePath);
				return member?.Value is IVariableWithConversion ? member : null;
			}
			for (int i = 0; i < node.ChildCount; i++)
			{
				IVisualElemMember member = FindVariableMember(elem, node.GetChild(i));
				if (member != null)
					return member;
			}
			return null;
		}

		/// <summary>A variable as it was dropped, with the conversion of the member it replaces.</summary>
		private sealed class DroppedVariable : IVariableWithConversion
		{
			public DroppedVariable(string stVariable, string stConversion)
			{
				Variable = stVariable;
				Conversion = stConversion ?? string.Empty;
			}

			public string Variable { get; }

			public string Conversion { get; }
		}

		/// <summary>Sets the member of the element (found again by the element's identification) to the new value; Undo sets the old one back.</summary>
		private sealed class ModifyVariableMemberAction : IUndoableAction
		{
			private readonly VisualEditor _editor;

			private readonly Guid _elemGuid;

			private readonly long _memberId;

			private readonly object _oldValue;

			private readonly object _newValue;

			public ModifyVariableMemberAction(VisualEditor editor, Guid elemGuid, long memberId, object oldValue, object newValue)
			{
				_editor = editor;
				_elemGuid = elemGuid;
				_memberId = memberId;
				_oldValue = oldValue;
				_newValue = newValue;
			}

			public object Redo()
			{
				Set(_newValue);
				return null;
			}

			public void Undo() => Set(_oldValue);

			private void Set(object value)
			{
				IVisualElem elem = null;
				foreach (IVisualElem candidate in _editor.CurrentVisualElemList)
				{
					if (candidate.Identification == _elemGuid)
					{
						elem = candidate;
						break;
					}
				}
				IVisualElemMember member = elem == null ? null : FindVariableMember(elem);
				if (member != null && member.Id == _memberId)
					member.Value = value;
			}
		}
	}
}
