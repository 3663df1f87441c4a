using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	/// <summary>
	/// The dialog in which the visualizations a frame shows are chosen: the project's visualizations (other than the
	/// edited one), those the frame shows already checked; a reference frame shows one visualization only.
	/// </summary>
	internal class FrameSelectionEditor : Form
	{
		private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "_list" };

		private readonly bool _bSingleSelection;

		public FrameSelectionEditor(int nProjectHandle, Guid editedObjectGuid, IVisualFrameReference[] references, bool bSingleSelection)
		{
			_bSingleSelection = bSingleSelection;
			Text = "Frame Configuration";
			Size = new Size(360, 400);
			StartPosition = FormStartPosition.CenterParent;
			var selected = new HashSet<string>((references ?? new IVisualFrameReference[0]).Select(r => r.ReferencedVisualization), StringComparer.OrdinalIgnoreCase);
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (guid != editedObjectGuid && mos != null && typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
					_list.Items.Add(mos.Name, selected.Contains(mos.Name));
			}
			_list.ItemCheck += OnItemCheck;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "_btnOK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "_btnCancel" };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(_list);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The visualizations checked, in the list's order.</summary>
		public IVisualFrameReference[] SelectedVisualizations =>
			_list.CheckedItems.Cast<string>().Select(name => (IVisualFrameReference)new FrameReference(name)).ToArray();

		/// <summary>A reference frame keeps one visualization checked: checking one clears the others.</summary>
		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (!_bSingleSelection || e.NewValue != CheckState.Checked)
				return;
			foreach (int index in _list.CheckedIndices.Cast<int>().ToArray())
			{
				if (index != e.Index)
					_list.SetItemChecked(index, false);
			}
		}
	}

	/// <summary>A frame's reference to a visualization, by its name.</summary>
	internal class FrameReference : IVisualFrameReference
	{
		public FrameReference(string stReferencedVisualization)
		{
			ReferencedVisualization = stReferencedVisualization;
		}

		public string ReferencedVisualization { get; }
	}
}
