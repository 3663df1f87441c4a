/*
 * An editor page that shows the device's safety I/O mappings from its parameter set in a tree
 * table, using a ParameterTreeTableModel in the IOSafetyMappings view. ConnectorEditorFrame must
 * be set before Reload, because the parameter set provider reaches the editor by casting that
 * frame to IEditorView. While an application is online, monitoring is enabled only for the data
 * element rows currently on screen. That set is recomputed after scrolling, expanding, collapsing,
 * resizing, selection changes and online-state changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosIOMappingSafetyPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance
	{
        private System.ComponentModel.IContainer components;

		private TreeTableView _mappingTreeTableView;
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label _explanationLabel2;
		private System.Windows.Forms.PictureBox _pictureBox1;
		private System.Windows.Forms.PictureBox _pictureBox2;
		private System.Windows.Forms.Label _explanationLabel1;

		#region IEditorPage

		public SercosIOMappingSafetyPage()
		{
			InitializeComponent();
		}

		public Control Control => this;

	    public Icon Icon => null;

	    public string PageName => strings.Sercos3IOMappingSafetyPageName;

	    public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return this._ParentFrame; }
			// The handler is detached from the old frame first. A null value stops there, so the
			// old frame reference is kept and the getter still returns it.
			set
			{
				if (_ParentFrame != null)
				{
					_ParentFrame.OnlineStateChanged -= new EventHandler(OnOnlineStateChanged);
				}
				
				if (value == null)
					return;
				
				_ParentFrame = value;
				if (_ParentFrame != null)
				{
					_ParentFrame.OnlineStateChanged += new EventHandler(OnOnlineStateChanged);
				}
			}
		}

        public int ConnectorId
		{
			get { return this._ConnectorId; }
			set { this._ConnectorId = value; }
		}

	    /// <summary>
	    /// A new model and provider are built on every call. The online application is copied and
	    /// visible rows are registered only after the model is attached and the columns are sized.
	    /// </summary>
	    public void Reload()
		{
			_modelChannels = new ParameterTreeTableModel(GetParameterSetProvider(), 
				ParameterTreeTableModelView.IOSafetyMappings, null);
			this._mappingTreeTableView.Model = this._modelChannels;
			AdjustColumnWidths();
			this._modelChannels.OnlineApplication = OnlineState.OnlineApplication;
			EnableMonitoringRange();
		}

        /// <summary>
        /// Column 0 gets the width of a fixed sample string in the view's font plus three indent
        /// levels, which is 60 pixels with the designer's Indent of 20, leaving room for nested
        /// rows. The other columns are fitted to their content.
        /// </summary>
        private void AdjustColumnWidths()
		{
			int nWidth = 0;
			using (System.Drawing.Graphics g = this.CreateGraphics())
			{
				nWidth = g.MeasureString("BCDRTBCDRTBCDRT", this._mappingTreeTableView.Font).ToSize().Width;
				nWidth += this._mappingTreeTableView.Indent * 3;
			}
			this._mappingTreeTableView.Columns[0].Width = nWidth;

            for (int i = 1; i < this._mappingTreeTableView.Columns.Count; i++)
            {
                this._mappingTreeTableView.AdjustColumnWidth(i, true);
            }
        }

        public void Save(bool bCommit)
		{
			//nothing to save in this editor
		}

        /// <summary>
        /// _modelChannels must already exist, so Reload has to have run before the online state
        /// changes.
        /// </summary>
        void OnOnlineStateChanged(object sender, EventArgs e)
		{	
			this._modelChannels.OnlineApplication = OnlineState.OnlineApplication;
			EnableMonitoringRange();
		}

		#endregion

		#region TreeTableModels
		
		ParameterTreeTableModel _modelChannels;

		/// <summary>
		/// Each call creates a new provider, so every lookup asks the editor for its current device
		/// object.
		/// </summary>
		private IParameterSetProvider GetParameterSetProvider()
		{
			return new DeviceParameterSetProvider((IDeviceEditorFrame)((IEditorView)_ParentFrame).Editor);
		}


        /// <summary>
        /// The parameter set is requested for modification. If the editor returns no device, the
        /// edit is cancelled.
        /// </summary>
        private void _mappingTreeTableView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
            IParameterSet ps = GetParameterSetProvider().GetParameterSet(true);
            if (ps == null)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// This flag makes a call that arrives while a walk is running return at once. The finally
        /// block clears it even when enabling monitoring throws.
        /// </summary>
        private bool _bInEnableWatchListRange;
		private void EnableMonitoringRange()
		{
			if (this._bInEnableWatchListRange)
				return;
			try
			{
				this._bInEnableWatchListRange = true;
				// An empty application Guid means offline, and monitoring is switched off by
				// passing null.
				if (OnlineState.OnlineApplication != Guid.Empty)
				{
					TreeTableViewNode node = this._mappingTreeTableView.TopNode;
					ArrayList list = new ArrayList();
					// The walk goes from the top visible row down while rows are still displayed.
					// Only on-screen rows whose model node is a DataElementNode are monitored, so
					// scrolled-out rows are left out.
					while (node != null && node.Displayed)
					{
						DataElementNode elementNode = this._mappingTreeTableView.GetModelNode(node) as DataElementNode;
						if (elementNode != null)
						{
							list.Add(elementNode);
						}
						node = node.NextVisibleNode;
					}
					DataElementNode[] nodes = new DataElementNode[list.Count];
					list.CopyTo(nodes);
					this._modelChannels.EnableMonitoring(nodes);
				}
				else
				{
					this._modelChannels.EnableMonitoring(null);
				}
			}
			finally
			{
				this._bInEnableWatchListRange = false;
			}
		}

		private void _mappingTreeTableView_AfterCollapse(object sender, TreeTableViewEventArgs e)
		{
			EnableMonitoringRange();
		}

		private void _mappingTreeTableView_AfterExpand(object sender, TreeTableViewEventArgs e)
		{
			EnableMonitoringRange();
		}

		private void _mappingTreeTableView_Scroll(object sender, EventArgs e)
		{
			EnableMonitoringRange();
		}

		private void _mappingTreeTableView_SelectionChanged(object sender, EventArgs e)
		{
			EnableMonitoringRange();
		}

		private void _mappingTreeTableView_SizeChanged(object sender, EventArgs e)
		{
			EnableMonitoringRange();
		}

		#endregion

        public string PageIdentifier => Sercos3Constants.SERCOSIIIIOMAPPINGSAFETYPAGE;

	    /// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Code, das vom Windows Form Designer generiert wird
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosIOMappingSafetyPage));
			this._mappingTreeTableView = new _3S.ElreVia.Controls.Controls.TreeTableView();
			this.label1 = new System.Windows.Forms.Label();
			this._explanationLabel2 = new System.Windows.Forms.Label();
			this._pictureBox1 = new System.Windows.Forms.PictureBox();
			this._pictureBox2 = new System.Windows.Forms.PictureBox();
			this._explanationLabel1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// _mappingTreeTableView
			// 
			resources.ApplyResources(this._mappingTreeTableView, "_mappingTreeTableView");
			this._mappingTreeTableView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
			this._mappingTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._mappingTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._mappingTreeTableView.ForceFocusOnClick = false;
			this._mappingTreeTableView.GridLines = true;
			this._mappingTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._mappingTreeTableView.HideSelection = false;
			this._mappingTreeTableView.ImmediateEdit = false;
			this._mappingTreeTableView.Indent = 20;
			this._mappingTreeTableView.KeepColumnWidthsAdjusted = false;
			this._mappingTreeTableView.Model = null;
			this._mappingTreeTableView.MultiSelect = false;
			this._mappingTreeTableView.Name = "_mappingTreeTableView";
			this._mappingTreeTableView.NoSearchStrings = false;
			this._mappingTreeTableView.OpenEditOnDblClk = true;
			this._mappingTreeTableView.ReadOnly = false;
			this._mappingTreeTableView.Scrollable = true;
			this._mappingTreeTableView.ShowLines = true;
			this._mappingTreeTableView.ShowPlusMinus = true;
			this._mappingTreeTableView.ShowRootLines = true;
			this._mappingTreeTableView.ToggleOnDblClk = false;
			this._mappingTreeTableView.BeforeEdit += new _3S.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._mappingTreeTableView_BeforeEdit);
			this._mappingTreeTableView.SelectionChanged += new System.EventHandler(this._mappingTreeTableView_SelectionChanged);
			this._mappingTreeTableView.AfterCollapse += new _3S.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._mappingTreeTableView_AfterCollapse);
			this._mappingTreeTableView.AfterExpand += new _3S.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._mappingTreeTableView_AfterExpand);
			this._mappingTreeTableView.Scroll += new System.EventHandler(this._mappingTreeTableView_Scroll);
			this._mappingTreeTableView.SizeChanged += new System.EventHandler(this._mappingTreeTableView_SizeChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _explanationLabel2
			// 
			resources.ApplyResources(this._explanationLabel2, "_explanationLabel2");
			this._explanationLabel2.Name = "_explanationLabel2";
			// 
			// _pictureBox1
			// 
			resources.ApplyResources(this._pictureBox1, "_pictureBox1");
			this._pictureBox1.Name = "_pictureBox1";
			this._pictureBox1.TabStop = false;
			// 
			// _pictureBox2
			// 
			resources.ApplyResources(this._pictureBox2, "_pictureBox2");
			this._pictureBox2.Name = "_pictureBox2";
			this._pictureBox2.TabStop = false;
			// 
			// _explanationLabel1
			// 
			resources.ApplyResources(this._explanationLabel1, "_explanationLabel1");
			this._explanationLabel1.Name = "_explanationLabel1";
			// 
			// SercosIOMappingSafetyPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
			this.Controls.Add(this._explanationLabel2);
			this.Controls.Add(this._pictureBox1);
			this.Controls.Add(this._pictureBox2);
			this.Controls.Add(this._explanationLabel1);
			this.Controls.Add(this._mappingTreeTableView);
			this.Controls.Add(this.label1);
			this.Name = "SercosIOMappingSafetyPage";
			((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
