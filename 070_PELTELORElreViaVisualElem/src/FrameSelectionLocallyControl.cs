/*
 * Shows frame elements as a tree, with one parent node per frame and one child node per contained
 * visualization, and tracks the chosen child in a SelectedFrameInfo. FrameElements rebuilds the
 * tree. Selection stores or invalidates the selection object, expands the tree and then looks for
 * the child whose frame identification and child index match it. Tree selection changes write back
 * into that same object. SetSelection copies the chosen child's text and its parent's text into
 * the two text boxes.
 */
using System;
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Controls;


using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public class FrameSelectionLocallyControl : UserControl
	{
		private TreeViewEx _tvFrames;
		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox _tbSelVisu;
		private TextBox _tbSelFrame;
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionLocallyControl));
			this._tvFrames = new _3S.ElreVia.Controls.Controls.TreeViewEx();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._tbSelVisu = new System.Windows.Forms.TextBox();
			this._tbSelFrame = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _tvFrames
			// 
			this._tvFrames.AnchorNode = null;
			this._tvFrames.CaretNode = null;
			this._tvFrames.HideSelection = false;
			resources.ApplyResources(this._tvFrames, "_tvFrames");
			this._tvFrames.Name = "_tvFrames";
			this._tvFrames.PathSeparator = ".";
			this._tvFrames.SelectedNodes = new System.Windows.Forms.TreeNode[0];
			this._tvFrames.SelectionChanged += new System.EventHandler(this.onTableViewSelectionChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _tbSelVisu
			// 
			resources.ApplyResources(this._tbSelVisu, "_tbSelVisu");
			this._tbSelVisu.Name = "_tbSelVisu";
			// 
			// _tbSelFrame
			// 
			resources.ApplyResources(this._tbSelFrame, "_tbSelFrame");
			this._tbSelFrame.Name = "_tbSelFrame";
			// 
			// FrameSelectionLocallyControl
			// 
			this.Controls.Add(this._tbSelFrame);
			this.Controls.Add(this._tbSelVisu);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._tvFrames);
			resources.ApplyResources(this, "$this");
			this.Name = "FrameSelectionLocallyControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		public FrameSelectionLocallyControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Attached only to child nodes. iSelection is the position in ContainedVisualizations,
		/// counting duplicates.
		/// </summary>
		class TagInfo
		{
			public IVisualElem elemFrame;
			public int iSelection;
			
			public TagInfo()
			{}
		}

		public IVisualElem[] FrameElements
		{
			set
			{
				// Clearing first makes each assignment replace the whole tree instead of adding to
				// it.
				_tvFrames.Nodes.Clear();
				// A null array throws here. Elements that are not frames are skipped.
				foreach (IVisualElem e in value)
					if (e.IsFrame)
					{
						IVisualFrameInfo fi = e.FrameInformation;
						System.Diagnostics.Debug.Assert(fi != null);
                        TreeNode tn = new TreeNode(e.InstanceName);
						int i = 0;
						// Repeated names, compared case-insensitively, get a running suffix.
						// Example: "A", "A", "a" become "A", "A (1)", "a (2)".
						CaseInsensitiveHashtable hashMultipleNames = new CaseInsensitiveHashtable();
						foreach (string stElemName in fi.ContainedVisualizations)
						{
							string stNodeName = stElemName;
							if (hashMultipleNames.ContainsKey(stElemName))
							{
								// The stored number is the next suffix to use. The first
								// occurrence stores 1 and keeps its plain name.
								int nNumber = (int)hashMultipleNames[stElemName];
								stNodeName = string.Format("{0} ({1})", stElemName, nNumber);
								hashMultipleNames[stElemName] = nNumber + 1;
							}
							else
							{
								hashMultipleNames[stElemName] = 1;
							}

							TreeNode tnVisu = new TreeNode(stNodeName);
							TagInfo ti = new TagInfo();
							ti.elemFrame = e;
							ti.iSelection = i;
							tnVisu.Tag = ti;
							tn.Nodes.Add(tnVisu);
							i++;
						}
						_tvFrames.Nodes.Add(tn);
					}
			}
		}

		SelectedFrameInfo _selection = new SelectedFrameInfo();
		/// <summary>
		/// A null value invalidates the current object instead of replacing it, so _selection is
		/// never null.
		/// </summary>
		internal SelectedFrameInfo Selection
		{
			get { return _selection; }
			set
			{
				if (value == null)
					_selection.Invalidate();
				else
					_selection = value;
				// The tree is fully expanded so that the matched child node can be selected and
				// seen.
				_tvFrames.ExpandAll();
				AssignSelection();
			}
		}

		private void AssignSelection()
		{
			if (!_selection.Valid)
			{
				// An invalid selection only empties the text boxes. The tree's selected node is
				// left as it is.
				SetSelection(null);
			}
			else
			{
				// Every frame node is searched. If more than one child matches, the last one
				// visited ends up selected.
				foreach (TreeNode tn in _tvFrames.Nodes)
					AssignSelection(tn);
			}
		}

		private void AssignSelection(TreeNode tn)
		{
			if (_selection.Valid && tn.Parent != null)
			{
				// tn.Index matches iSelection because children are added in list order.
				if (((TagInfo)tn.Tag).elemFrame.Identification == _selection.guidFrameElement
					&& tn.Index == _selection.selectedindex)
				{
					SetSelection(tn);
				}
			}
			else
			{
				// Top-level frame nodes carry no TagInfo and are only recursed into.
				foreach (TreeNode tnCh in tn.Nodes)
					AssignSelection(tnCh);
			}
		}

		private void _btnAssign_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			TreeNode[] tns = _tvFrames.SelectedNodes;
			// Only a single selected child node counts. A frame node, an empty selection or
			// several selected nodes invalidate the selection, and AssignSelection then clears the
			// text boxes.
			if (tns.Length == 1 && tns[0].Parent != null)
			{
                TagInfo ti = (TagInfo)tns[0].Tag;
				_selection.selectedindex = ti.iSelection;
				_selection.guidFrameElement = ti.elemFrame.Identification;
				SetSelection(tns[0]);
			}
			else
			{
				_selection.Invalidate();
				AssignSelection();
			}
		}

		void SetSelection(TreeNode tn)
		{
			if (tn != null && tn.Parent != null)
			{
				_tbSelVisu.Text = tn.Text;
				_tbSelFrame.Text = tn.Parent.Text;
				_tvFrames.SelectedNode = tn;
			}
			else
			{
                // The chained assignment empties both text boxes at once.
                _tbSelFrame.Text = _tbSelVisu.Text = string.Empty;
			}
		}

		private void onTableViewSelectionChanged(object sender, System.EventArgs e)
		{
			// Edits _selection in place, so a caller holding the object from Selection sees the
			// change.
			TreeNode[] tns = _tvFrames.SelectedNodes;
			if (tns.Length == 1 && tns[0].Parent != null)
			{
                TagInfo ti = (TagInfo)tns[0].Tag;
				_selection.selectedindex = ti.iSelection;
				_selection.guidFrameElement = ti.elemFrame.Identification;
				// The text boxes are filled directly instead of through SetSelection, because the
				// node already came from the tree's own selection.
				_tbSelVisu.Text = tns[0].Text;
				_tbSelFrame.Text = tns[0].Parent.Text;
			}
			else
			{
				_selection.Invalidate();
				SetSelection(null);
			}
		}
	}
}
