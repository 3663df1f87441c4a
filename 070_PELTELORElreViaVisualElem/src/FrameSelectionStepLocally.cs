/*
 * Lets the user pick a frame element and a step action (previous, next, first or last
 * visualization) and records both in a SelectedStepFrameInfo. FrameElements fills the tree with
 * the frame elements only, and each node's Tag carries its element. The Selection setter stores
 * the given object and copies its frame and action into the controls. The event handlers write
 * user changes back into that same object, so whoever reads Selection sees the edits.
 * FrameElements must be set before Selection, or no node can be matched.
 */
using System;
using System.Windows.Forms;

// ElreVia
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem 
{
	public partial class FrameSelectionStepLocally : System.Windows.Forms.UserControl 
	{
		#region Tag-Information
		private class TagInfo 
		{
			public IVisualElem		elemFrame;
		}
		#endregion

		#region Fields
		/// <summary>
		/// A default object lets the handlers record changes even when Selection is never assigned.
		/// </summary>
		private SelectedStepFrameInfo _selection = new SelectedStepFrameInfo();
		#endregion

		#region Constructor
		public FrameSelectionStepLocally() 
		{
			InitializeComponent();
		}
		#endregion

		#region Properties

		#region FrameData
		public IVisualElem[] FrameElements 
		{
			set
			{
				// Clearing first drops any earlier nodes and the tree selection with them.
				_tvFrames.Nodes.Clear();
				foreach(IVisualElem f in value)
				{
					if(!f.IsFrame)
						continue;
				
					System.Windows.Forms.TreeNode tn = new System.Windows.Forms.TreeNode(f.InstanceName);
					FrameSelectionStepLocally.TagInfo ti = new FrameSelectionStepLocally.TagInfo();
					ti.elemFrame = f;
					tn.Tag = ti;
					_tvFrames.Nodes.Add(tn);
				}
			}
		}

		internal SelectedStepFrameInfo Selection
		{
			get{return _selection;}
			set
			{
				// A null value is ignored and the current selection object is kept.
				if(null == value)
					return;
				_selection = value;

				// Checking a radio button in SetAction raises onActionCheckedChanged, which writes
				// the same action back into _selection.
				AssignSelection();
				SetAction(_selection.SelectedAction);
			}
		}

		private void AssignSelection()
		{
			System.Windows.Forms.TreeNode tn = null;

			foreach(TreeNode ntn in _tvFrames.Nodes)
			{
				FrameSelectionStepLocally.TagInfo ti = (FrameSelectionStepLocally.TagInfo)ntn.Tag;
				// Nodes are matched by Identification; if none matches, tn stays null and the tree
				// selection is cleared.
				if(ti.elemFrame.Identification == _selection.FrameElement)
				{
					tn = ntn;
					break;
				}
			}

			SetSelection(tn);
		}

		#endregion

		#endregion

		#region Events
		private void onTableViewSelectionChanged(object sender, System.EventArgs e)
		{
			TreeNode[] tnAct = _tvFrames.SelectedNodes;
			// Only a single selected node updates the frame; with none or several, FrameElement
			// keeps its value.
			if(tnAct.Length == 1)
			{
				FrameSelectionStepLocally.TagInfo ti = (FrameSelectionStepLocally.TagInfo)tnAct[0].Tag;
				_selection.FrameElement = ti.elemFrame.Identification;
			}
		}

		private void onActionCheckedChanged(object sender, System.EventArgs e)
		{
			// A button that is being unchecked leaves ac at the enum's default value, and that
			// value is written to the selection.
			EStepLocalFrameSelectionAction ac = new EStepLocalFrameSelectionAction();
			
			if(sender == _rbPrev)
			{
				if(_rbPrev.Checked)
					ac = EStepLocalFrameSelectionAction.SwitchToPreviousVisu;
			}
			else if(sender == _rbNext)
			{
				if(_rbNext.Checked)
					ac = EStepLocalFrameSelectionAction.SwitchToNextVisu;
			}
			else if(sender == _rbFirst)
			{
				if(_rbFirst.Checked)
					ac = EStepLocalFrameSelectionAction.SwitchToFirstVisu;
			}
			else if(sender == _rbLast)
			{
				if(_rbLast.Checked)
					ac = EStepLocalFrameSelectionAction.SwitchToLastVisu;
			}

			_selection.SelectedAction = ac;
		}
		#endregion

		#region Methods
		private void SetSelection(System.Windows.Forms.TreeNode tn)
		{
			this._tvFrames.SelectedNode = tn;
		}

		private void SetAction(EStepLocalFrameSelectionAction action)
		{
			switch(action)
			{
				case EStepLocalFrameSelectionAction.SwitchToNextVisu:
					_rbNext.Checked = true;
					break;
				case EStepLocalFrameSelectionAction.SwitchToPreviousVisu:
					_rbPrev.Checked = true;
					break;
				case EStepLocalFrameSelectionAction.SwitchToLastVisu:
					_rbLast.Checked = true;
					break;
				case EStepLocalFrameSelectionAction.SwitchToFirstVisu:
					_rbFirst.Checked = true;
					break;
				// Any other action checks Next, although the designer checks Prev at start-up.
				default:
					_rbNext.Checked = true;
					break;
			}
		}

		#endregion

	}
}
