using System;
using System.Collections.Generic;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>A row of the update-frame-parameters dialog: name, type and value (the columns), below its parent row.</summary>
	public abstract class UpdateFrameParametersNodeBase : ITreeTableNode
	{
		internal const int ColumnName = 0;
		internal const int ColumnType = 1;
		internal const int ColumnValue = 2;

		private readonly List<UpdateFrameParametersNodeBase> _children = new List<UpdateFrameParametersNodeBase>();

		protected UpdateFrameParametersNodeBase(string stName)
		{
			Name = stName;
		}

		public string Name { get; }

		/// <summary>The cell's background (see UpdateFrameParametersColors).</summary>
		public abstract Color BackColor { get; }

		internal IList<UpdateFrameParametersNodeBase> Children => _children;

		internal void AddChild(UpdateFrameParametersNodeBase node)
		{
			node.Parent = this;
			_children.Add(node);
		}

		public ITreeTableNode Parent { get; private set; }

		public int ChildCount => _children.Count;

		public bool HasChildren => _children.Count > 0;

		public ITreeTableNode GetChild(int nIndex) => _children[nIndex];

		public int GetIndex(ITreeTableNode node) => _children.IndexOf(node as UpdateFrameParametersNodeBase);

		public abstract object GetValue(int nColumnIndex);

		public virtual void SetValue(int nColumnIndex, object value)
		{
		}

		public virtual bool IsEditable(int nColumnIndex) => false;

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			UpdateFrameParametersNodeBase node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}
	}

	/// <summary>The row of a visualization the frame shows; its parameters are its children.</summary>
	public class UpdateFrameParametersVisuNode : UpdateFrameParametersNodeBase
	{
		public UpdateFrameParametersVisuNode(int nProjectHandle, Guid objectGuid, string stName, IVisualizationNode frameNode)
			: base(stName)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			FrameNode = frameNode;
		}

		/// <summary>The visualization shown (its project and object).</summary>
		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		/// <summary>The frame's node of the visualization; null where the frame has none.</summary>
		internal IVisualizationNode FrameNode { get; }

		public override Color BackColor => UpdateFrameParametersColors.NothingToDo;

		public override object GetValue(int nColumnIndex) => nColumnIndex == ColumnName ? Name : null;
	}

	/// <summary>
	/// A variable of the visualization's interface that the frame passes a value to: the value the frame holds (copied),
	/// none yet, or the one entered. Only a parameter the frame can keep a value for is editable.
	/// </summary>
	public class UpdateFrameParametersParameterNode : UpdateFrameParametersNodeBase
	{
		public UpdateFrameParametersParameterNode(string stName, string stType, IBasicTypeNode frameNode, bool bEditable)
			: base(stName)
		{
			Type = stType;
			FrameNode = frameNode;
			Editable = bEditable;
			Value = frameNode?.Value is object value && Convert.ToString(value).Length > 0 ? Convert.ToString(value) : null;
		}

		public string Type { get; }

		/// <summary>The frame's node of the parameter; null where the frame has none yet.</summary>
		internal IBasicTypeNode FrameNode { get; }

		internal bool Editable { get; }

		/// <summary>The value for the frame; null where none is configured.</summary>
		internal string Value { get; private set; }

		internal bool Edited { get; private set; }

		/// <summary>The parameter needs an update: the frame holds no value for it and none was entered.</summary>
		internal bool NothingConfigured => Value == null;

		public override Color BackColor => Edited ? UpdateFrameParametersColors.ValueEdited
			: NothingConfigured ? UpdateFrameParametersColors.NothingConfiguredYet : UpdateFrameParametersColors.OldValueCopied;

		public override object GetValue(int nColumnIndex) => nColumnIndex == ColumnName ? Name : nColumnIndex == ColumnType ? Type : Value;

		public override bool IsEditable(int nColumnIndex) => Editable && nColumnIndex == ColumnValue;

		public override void SetValue(int nColumnIndex, object value)
		{
			if (!IsEditable(nColumnIndex))
				return;
			string stValue = Convert.ToString(value)?.Trim();
			Value = string.IsNullOrEmpty(stValue) ? null : stValue;
			Edited = true;
		}
	}
}
