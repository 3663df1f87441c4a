/*
 * Shows a Sercos III module's function groups and their real-time channels (diagnosis in/out,
 * process data in/out, I/O monitoring) as an editable tree table, and writes edits back to the
 * connector. The host must set ConnectorEditorFrame, ConnectorId and Editor before Reload runs.
 * Reload reads the connector and the phase-2 parameter list through a Sercos3ConfigHelper, builds
 * a fresh RealTimeDataModel and fills it from the editor's function groups, while the renderer
 * classes draw the checkbox column, dimmed rows, per-group striping and a read-only overlay.
 * Accepted cell edits pass through SetProjectChange, which sets dirty flags that Save later turns
 * into stored function groups, mapping and phase-2 flag bytes. Frame parameter changes only set a
 * flag, and the next Paint runs the Reload.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_function_groups.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_functiongroups.htm")]
    public class SercosModulRealTimeDataPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {

        #region Attribute and Properties
        //Attributes
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Passed to every GetConnector call to select the connector this page edits.
        /// </summary>
        private int _ConnectorId;
        /// <summary>
        /// Set by the frame's ParameterChanged handler and consumed by the Paint handler, which
        /// reloads once and clears it.
        /// </summary>
        private bool _bReload = false;
        /// <summary>
        /// True only while Reload runs, so SetProjectChange ignores edit events raised during a
        /// refill.
        /// </summary>
        private bool _bReloadActive = false;
        /// <summary>
        /// Dirty flag set by SetProjectChange and cleared by Save once function groups and mapping
        /// are written.
        /// </summary>
        private bool _bChanged = false;
        /// <summary>
        /// Set when a column-0 (checkbox) edit is accepted; only then does Save rewrite the phase-2
        /// flag bytes.
        /// </summary>
        private bool _bEnableChanged = false;
        /// <summary>
        /// Replaced on every Reload and reused by Save, so Save writes through the helper created
        /// by the last Reload.
        /// </summary>
        Sercos3ConfigHelper _confighelper = null;
        private Sercos3BaseEditor _editor;
        /// <summary>
        /// Set by Reload when the helper's CheckInstance reports true; Save then calls
        /// SaveNewInstance once and clears it.
        /// </summary>
        bool _bInstanceChanged = false;
        /// <summary>
        /// Is Online?
        /// </summary>
        protected bool _bIsOnline;

        /// <summary>
        /// Rebuilt on every Reload and assigned to _parameterTree.Model.
        /// </summary>
        RealTimeDataModel _model;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private TreeTableView _parameterTree;

        //Properties

        /// <summary>
        /// Gets / Sets the connector editor frame.
        /// </summary>
        /// <value>
        /// ConnectorEditorFrame of type IConnectorEditorFrame.
        /// </value>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            // A non-null frame is stored and its ParameterChanged event wired to
            // _ehParameterChanged; passing null after a frame was set removes that handler.
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= _ehParameterChanged;
                }
                else
                {
                    _ParentFrame = value;
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        /// <summary>
        /// Gets / Sets the module id.
        /// </summary>
        /// <value>
        /// Id of the module.
        /// </value>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        public Sercos3BaseEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        #endregion

        ///<Summary>
        /// Constructor of SercosModulRealTimeDataPage.
        ///</Summary>
        public SercosModulRealTimeDataPage()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Only raises a flag so the rebuild is deferred to the next Paint, and several parameter
        /// changes before that paint lead to a single Reload.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }


        /// <summary>
        /// Rebuilds the whole tree from the connector. Needs ConnectorEditorFrame, ConnectorId and
        /// Editor to be set, because it reads the connector through the frame and the function
        /// groups from _editor.Conditions.
        /// </summary>
        public void Reload()
        {
            _bReloadActive = true;
            // The connector is first requested with false and wrapped in a new config helper.
            IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            _confighelper = new Sercos3ConfigHelper(conn);

            // When CheckInstance reports true, the connector is requested again with true and the
            // instance is marked so the next Save stores it.
            if (_confighelper.CheckInstance())
            {
                ConnectorEditorFrame.GetConnector(ConnectorId, true);
                _bInstanceChanged = true;
            }

            // The phase-2 list is read once here and passed to RefillModel, which uses it to
            // decide channel checkability and the I/O monitoring state of each group.
            ArrayList parameters = _confighelper.GetParametersPhase2();

            if (!SercosIIIAdaption.SupportDisablingFG)
            {
                IIoProvider ioprovider = conn as IIoProvider;
                if (ioprovider != null && ioprovider.Parent != null)
                {
                    IConnector hostconn = ioprovider.Parent.Parent as IConnector;
                    if (hostconn != null && hostconn.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG))
                    {
                        IParameter par = hostconn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                        if (!string.IsNullOrEmpty(par.Value))
                        {
                            int i = 0;
                            int.TryParse(par.Value, out i);
                        }
                    }
                }
                // Without SupportDisablingFG no channel becomes checkable (RefillModel); the phase-2
                // list is still read, so every group's I/O monitoring keeps its stored value.
            }
                

            // A new model replaces the previous one, so no rows from an earlier Reload survive.
            _model = new RealTimeDataModel(_parameterTree, _confighelper);
            _parameterTree.Model = _model;

            // Overrides the designer values (indent 20, plus/minus shown); no expand buttons are
            // needed because RefillModel expands every group.
            _parameterTree.Indent = 0;
            _parameterTree.ShowPlusMinus = false;
            _model.RefillModel(_editor.Conditions.FuncGroups, parameters);

            // Widths are adjusted after filling, so the checkbox renderer's extra preferred width
            // is included.
            AdjustColumnWidths();
            // Cleared only after the fill, so edit events raised while filling do not mark the
            // page dirty.
            _bReloadActive = false;
        }

        /// <summary>
        /// Resizes every column to fit its content, passing true for each.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parameterTree.Columns.Count; i++)
            {
                _parameterTree.AdjustColumnWidth(i, true);
            }
        }


        /// <summary>
        /// Writes in a fixed order: a pending instance first, then function groups and their
        /// mapping, then, if the checkbox column was edited, the phase-2 enable flags.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_bInstanceChanged)
            {
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (conn != null)
                {
                    _confighelper.SaveNewInstance(conn);
                }
                _bInstanceChanged = false;
            }
            // Function groups are written either for edits on this page or when the editor's
            // conditions report a function-group change.
            if (_bChanged || _editor.Conditions.FunctionGroupChange)
            {
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (conn != null)
                {
                    // Groups are stored first, then the mapping is rebuilt from the same group
                    // list and the editor's OVSData, so the mapping follows the stored channel
                    // configuration.
                    _confighelper.SaveFunctionsGroups(conn, _editor.Conditions.FuncGroups);

                    Sercos3ConfigHelper.CreateMapping(conn, _editor.Conditions.FuncGroups, _editor.OVSData);

                    _bChanged = false;
                    if (_bEnableChanged)
                    {
                        // Stays false unless at least one group finds a matching phase-2 item with
                        // a non-empty value; the list is written back only then.
                        bool bSaveParam2 = false;
                        ArrayList IDNItems = _confighelper.GetParametersPhase2();
                        // For each group a key EIDN is built from the group's EIDN with SE set to
                        // 2, and the phase-2 list is searched with CompareWithoutSI.
                        for (int i = 0; i < _editor.Conditions.FuncGroups.Count; ++i)
                        {
                            FunctionGroupItem functionItem = (FunctionGroupItem)_editor.Conditions.FuncGroups[i];
                            EIDN item_eidn = new EIDN();
                            item_eidn.Bin = functionItem.EIDN.Bin;
                            item_eidn.uiSE = 2; //ConfigFGDisable
                            for (int j = 0; j < IDNItems.Count; j++)
                            {
                                IDNITEM item = IDNItems[j] as IDNITEM;
                                if (item.EIDN.CompareWithoutSI(item_eidn))
                                {
                                    //flags berechnen und speichern
                                    byte[] flags = SercosPropritaryParameterSet.ConvertStringToArray(item.stValue, item.ulSize);
                                    // Null or empty values are skipped and leave that item
                                    // unchanged.
                                    if (flags != null && flags.Length != 0)
                                    {
                                        // Masking with 0xE0 keeps the top three bits and clears
                                        // the five flag bits, which are then set again. Example:
                                        // old byte 0xFF, no outputs, inputs present, monitoring
                                        // on, no diagnosis in or out gives 0xE0 | 0x01 | 0x04 |
                                        // 0x08 | 0x10 = 0xFD.
                                        flags[0] &= 0xE0;
                                        // A channel counts as disabled when its count or its width
                                        // is zero.
                                        if (functionItem.PDOut.uiChannelNbr == 0 || functionItem.PDOut.uiChannelWidth == 0)
                                        {
                                            flags[0] |= 0x01; //Flag to disable Outputs
                                        }
                                        if (functionItem.PDIn.uiChannelNbr == 0 || functionItem.PDIn.uiChannelWidth == 0)
                                        {
                                            flags[0] |= 0x02; //Flag to disable Inputs
                                        }
                                        // Bit 0x04 records the I/O monitoring state; RefillModel
                                        // reads this same bit back to restore the checkbox.
                                        if (functionItem.IoMonitoring.bEnabled)
                                        {
                                            flags[0] |= 0x04;
                                        }
                                        if (functionItem.DiagOut.uiChannelNbr == 0 || functionItem.DiagOut.uiChannelWidth == 0)
                                        {
                                            flags[0] |= 0x08; //Flag to disable Diagnosis Output
                                        }
                                        if (functionItem.DiagIn.uiChannelNbr == 0 || functionItem.DiagIn.uiChannelWidth == 0)
                                        {
                                            flags[0] |= 0x10; //Flag to disable Diagnosis Input
                                        }
                                        bSaveParam2 = true;
                                        // The new bytes are written back into the list item in
                                        // place, so the later SaveParametersPhase2 call stores
                                        // them.
                                        item.stValue = SercosPropritaryParameterSet.ConvertArrayToString(flags);
                                    }
                                }
                            }
                        }
                        if (bSaveParam2)
                        {
                            _confighelper.SaveParametersPhase2(conn, IDNItems);
                        }
                        // Cleared only after an edit pass through the phase-2 list, and only when
                        // a connector was available.
                        _bEnableChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles every accepted edit: recomputes the editor's conditions, rebuilds the tree if
        /// function groups changed, and marks the page dirty.
        /// </summary>
        private void SetProjectChange(Object sender, EventArgs e)
        {
            // Events raised while Reload fills the tree are ignored.
            if (!_bReloadActive)
            {
                // DoConditions updates FunctionGroupChange, so a structural change redraws the
                // tree before the page is marked dirty.
                _editor.Conditions.DoConditions();
                if (_editor.Conditions.FunctionGroupChange)
                {
                    Reload();
                }
                if (_bReloadActive)
                {
                    return;
                }
                // If a connector is obtained with true, the edit is kept as a pending change;
                // otherwise the tree is reloaded to show the stored state again.
                if (ConnectorEditorFrame.GetConnector(ConnectorId, true) != null)
                {
                    _bChanged = true;
                }
                else
                {
                    Reload();
                }
            }
        }


        /// <summary>
        /// Runs the Reload requested by _ehParameterChanged; the flag is cleared only after Reload
        /// returns.
        /// </summary>
        private void SercosModulRealTimeDataPage_Paint(object sender, PaintEventArgs e)
        {
            if (_bReload)
            {
                Reload();
                _bReload = false;
            }
        }
        #region IEditorPage Member

        public string PageName
        {
            get { return strings.Sercos3ModulRealTimeDataPageName; }
        }

        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEREALTIMEDATAPAGE; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// A column-0 edit is a checkbox toggle, so it also flags the phase-2 enable bits for
        /// rewriting in Save.
        /// </summary>
        private void _parameterTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                _bEnableChanged = true;
            }
            SetProjectChange(sender, e);
        }
        #region IEditorPageAppearance2 Members

        /// <summary>
        /// Gets all controls on the page that should be disabled in online mode.
        /// </summary>
        /// <returns>
        /// All controls on the page that should be affected when <see cref="IsOnline"/> is set.
        /// </returns>
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            // A new list is built on each call and contains only the tree.
            get
            {
                return new System.Collections.Generic.List<System.Windows.Forms.Control>()
					{
						_parameterTree
					};
            }
        }

        /// <summary>
        /// Tells the gui that the device is online.
        /// </summary>
        public bool IsOnline
        {
            // Only a real change toggles the tree's ReadOnly; the renderers then paint a
            // translucent overlay over every cell.
            set
            {
                if (_bIsOnline != value)
                {
                    _parameterTree.ReadOnly = value;
                    _bIsOnline = value;
                }
            }
        }

        /// <summary>
        /// Gets whether the page has an online mode.
        /// </summary>
        public bool HasOnlineMode
        {
            get
            {
                // Reports no online mode, although IsOnline still switches the tree to read-only.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer component container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires AfterEditAccepted and Paint, which feed SetProjectChange and
        /// the deferred Reload; Reload later overrides the tree's indent and plus/minus settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosModulRealTimeDataPage));
            this.label2 = new System.Windows.Forms.Label();
            this._parameterTree = new TreeTableView();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _parameterTree
            // 
            resources.ApplyResources(this._parameterTree, "_parameterTree");
            this._parameterTree.BackColor = System.Drawing.SystemColors.Window;
            this._parameterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parameterTree.DoNotShrinkColumnsAutomatically = false;
            this._parameterTree.GridLines = false;
            this._parameterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parameterTree.HideSelection = true;
            this._parameterTree.ImmediateEdit = true;
            this._parameterTree.Indent = 20;
            this._parameterTree.KeepColumnWidthsAdjusted = false;
            this._parameterTree.Model = null;
            this._parameterTree.MultiSelect = false;
            this._parameterTree.Name = "_parameterTree";
            this._parameterTree.OpenEditOnDblClk = false;
            this._parameterTree.ReadOnly = false;
            this._parameterTree.Scrollable = true;
            this._parameterTree.ShowLines = false;
            this._parameterTree.ShowPlusMinus = true;
            this._parameterTree.ShowRootLines = false;
            this._parameterTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parameterTree_AfterEditAccepted);
            // 
            // SercosModulRealTimeDataPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._parameterTree);
            this.Controls.Add(this.label2);
            this.Name = "SercosModulRealTimeDataPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosModulRealTimeDataPage_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Draws the name column: an optional checkbox image, then the item name, bold for groups and
    /// dimmed when the item cannot be toggled.
    /// </summary>
    internal class RealtimeDataCheckBoxTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public RealtimeDataCheckBoxTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses) {}
        /// <summary>
        /// Shared instance handed to the model's first column.
        /// </summary>
        static private ITreeTableViewRenderer s_normalString = new RealtimeDataCheckBoxTreeTableViewRenderer(false);

        /// <summary>
        /// Hides the base NormalString so RealTimeDataModel gets this renderer.
        /// </summary>
        static public new ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>
        /// Both images are loaded once from the resources of the TreeTableView assembly.
        /// </summary>
        static private Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        static private Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);


        /// <summary>
        /// Adds the checkbox width plus 30 pixels so AdjustColumnWidths leaves room for the image
        /// and its margins.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g) + (s_uncheckedImage.Width + 30);
        }
        /// <summary>
        /// Paints only nodes whose model node is a RealTimeDataNode; other nodes get no drawing at
        /// all.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            RealTimeDataNode RTNode = node.View.GetModelNode(node)as RealTimeDataNode;
            if (RTNode != null)
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Rendering);
                // The background starts at x = 0 and is widened by rect.X, so the indent area left
                // of the cell is filled with the stripe color too.
                Rectangle bounds = new Rectangle(0, rect.Y, rect.Width + rect.X, rect.Height);
                using (Brush brBackColor = GetBackColorBrush(node, nColumnIndex))
                    g.FillRectangle(brBackColor, bounds);

                if (RTNode.ItemData != null)
                {
                    int margin = 0;
                    Image img = RTNode.ItemData.bIsChecked ? s_checkedImage : s_uncheckedImage;
                    // The image appears for groups and for checkable channels; non-checkable
                    // channels show no box.
                    if (RTNode.ItemData.bGroupIsCheckable || RTNode.ItemData.bIsGroup)
                    {
                        // Vertically centered: a cell 20 high with a 13-pixel image puts it 3
                        // pixels below the top, by integer division.
                        g.DrawImageUnscaled(
                            img,
                            rect.Left + 10,
                            rect.Top + (rect.Height - img.Height) / 2,
                            img.Width,
                            img.Height);
                    }
                    // The margin is applied even when no image was drawn, so all names start at
                    // the same column.
                    margin = img.Width + 10;

                    // Non-checkable items use ControlPaint.LightLight of the fore color, which
                    // makes them look disabled.
                    Brush brForeColor = RTNode.ItemData.bGroupIsCheckable ? new SolidBrush(node.View.ForeColor) : new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));

                    StringFormat format = GetStringFormat(node.View, nColumnIndex);
                    Rectangle textrect = new Rectangle(rect.Left + margin, rect.Top, rect.Width - margin, rect.Height);

                    Font f = new Font(node.View.Font, RTNode.ItemData.bIsGroup ? FontStyle.Bold : FontStyle.Regular);
                    g.DrawString(RTNode.ItemData.stName, f, brForeColor, textrect, format);

                    // In read-only mode a back color at alpha 160 is laid over the cell to wash it
                    // out.
                    if (node.View.ReadOnly)
                    {
                        using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                        {
                            g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                        }
                    }
                        
                }
            }
        }
        /// <summary>
        /// Stripes by group: a child uses its parent's index, so a group and all its channels share
        /// one color, and odd groups get SystemColors.Control. Example: the group at index 1 and
        /// its children are gray, the group at index 0 uses the base color.
        /// </summary>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.Parent != null)
            {
                if (node.Parent.Index % 2 == 1)
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            else
            {
                if (node.Index % 2 == 1)
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }

    }

    /// <summary>
    /// Label renderer for the channel width, type and IDN columns, using the same dimming, bolding,
    /// striping and read-only overlay as the name column.
    /// </summary>
    internal class RealtimeLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public RealtimeLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses) { }
        static private ITreeTableViewRenderer s_normalString = new RealtimeLabelTreeTableViewRenderer(false);

        static public new ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        /// <summary>
        /// Dims text in read-only mode or for model nodes that are not checkable.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            RealTimeDataNode RTNode = node.View.GetModelNode(node) as RealTimeDataNode;
            if (node.View.ReadOnly || (RTNode != null && !RTNode.ItemData.bGroupIsCheckable))
            {
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// Groups are drawn in bold so they stand out from their channel rows.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            RealTimeDataNode RTNode = node.View.GetModelNode(node) as RealTimeDataNode;

            if (RTNode != null && RTNode.ItemData.bIsGroup)
            {
                return FontStyle.Bold;
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.Parent != null)
            {
                if (node.Parent.Index % 2 == 1)
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            else
            {
                if (node.Index % 2 == 1) 
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// The base draws the text; in read-only mode a translucent back color is then laid over
        /// the cell.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
            if (node.View.ReadOnly)
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Rendering);
                using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                {
                    g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
        }
    }

    /// <summary>
    /// Renderer for the channel count column, adding the same dimming, group striping and read-only
    /// overlay to the generic cell renderer.
    /// </summary>
    public class MyGenericCellTreeTableViewRenderer : GenericCellTreeTableViewRenderer
    {
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            RealTimeDataNode RTNode = node.View.GetModelNode(node) as RealTimeDataNode;
            if (node.View.ReadOnly || (RTNode != null && !RTNode.ItemData.bGroupIsCheckable))
            {
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.Parent != null)
            {
                if (node.Parent.Index % 2 == 1)
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            else
            {
                if (node.Index % 2 == 1)
                {
                    return new SolidBrush(SystemColors.Control);
                }
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
            if (node.View.ReadOnly)
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Rendering);
                using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                {
                    g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
        }

        /// <summary>
        /// Shared instance; Generic hides the base property so the model picks up this subclass.
        /// </summary>
        static private ITreeTableViewRenderer s_Generic = new MyGenericCellTreeTableViewRenderer();
        static public new ITreeTableViewRenderer Generic
        {
            get { return s_Generic; }
        }
    }

    /// <summary>
    /// Tree model with one root node per function group and child nodes for its channels and I/O
    /// monitoring.
    /// </summary>
    public class RealTimeDataModel : AbstractTreeTableModel
    {

        TreeTableView _view = null;
        Sercos3ConfigHelper _confighelper = null;

        public RealTimeDataModel(TreeTableView view, Sercos3ConfigHelper confighelper)
        {
            _view = view;
            _confighelper = confighelper;
            // Column 0 pairs the checkbox renderer with a checkbox editor; its accepted edits set
            // _bEnableChanged on the page.
            UnderlyingModel.AddColumn(strings.TreetableColumnName, HorizontalAlignment.Left, RealtimeDataCheckBoxTreeTableViewRenderer.NormalString, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(strings.TreetableColumnNumberChannels, HorizontalAlignment.Right, MyGenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Silent, true);
            // Columns two to five use text-box editors with false as the last argument, whereas
            // the first two columns pass true.
            UnderlyingModel.AddColumn(strings.TreetableColumnChannelWidth, HorizontalAlignment.Right, RealtimeLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnType, HorizontalAlignment.Left, RealtimeLabelTreeTableViewRenderer.NormalString,  TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(strings.TreetableColumnIDN, HorizontalAlignment.Left, RealtimeLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Adds a root node; EndUpdate runs in finally so the view resumes drawing even if node
        /// creation throws.
        /// </summary>
        public RealTimeDataNode AddFunctionGroup(RealTimeDataItem item, object dataobject)
        {
            RealTimeDataNode node = null;
            try
            {
                _view.BeginUpdate();
                node = new RealTimeDataNode(item, this, null, dataobject);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }

            return node;
        }

        /// <summary>
        /// Builds one channel row under a group. It returns null and adds nothing when the default
        /// count or default width is zero.
        /// </summary>
        public RealTimeDataNode AddChannels(RealTimeDataNode parentNode, FunctionGroupData item, string stName, bool bGroupCheckable)
        {
            if (item.uiChannelNbrDefault > 0 && item.uiChannelWidthDefault > 0)
            {
                RealTimeDataItem realtimedataitem = new RealTimeDataItem();
                RealTimeDataChannelSize mChannelSize = null;
                realtimedataitem.stName = stName;
                // Without alternatives the list holds one entry with the current count and width;
                // otherwise every alternative is listed.
                if (item.liMultipleChannels.Count == 0)
                {
                    mChannelSize = new RealTimeDataChannelSize();
                    mChannelSize.uiChannelNbr = item.uiChannelNbr;
                    mChannelSize.uiChannelWidth = item.uiChannelWidth;
                    realtimedataitem.liChannelSizes.Add(mChannelSize);
                }
                else
                {
                    int i = 0;
                    foreach (MultipleChannel mc in item.liMultipleChannels)
                    {
                        mChannelSize = new RealTimeDataChannelSize();
                        mChannelSize.uiChannelNbr = mc.uiChannelNbr;
                        mChannelSize.uiChannelWidth = mc.uiChannelWidth;
                        realtimedataitem.liChannelSizes.Add(mChannelSize);
                        // The alternative equal to the current count and width becomes the
                        // selected index; i counts positions in the list.
                        if ((item.uiChannelNbr == mChannelSize.uiChannelNbr) && item.uiChannelWidth == mChannelSize.uiChannelWidth)
                        {
                            realtimedataitem.iSelectedChannel = i;
                        }
                        ++i;
                    }
                }

                // An empty data type is replaced by one derived from the current channel width.
                realtimedataitem.stType = string.IsNullOrEmpty(item.stDataType) ? Sercos3ConfigHelper.GetFunctionDataType(item.uiChannelWidth) : item.stDataType;

                // A channel can be toggled only when its group is checkable and the channel is
                // marked configurable outside its container.
                realtimedataitem.bGroupIsCheckable = false;
                if (bGroupCheckable)
                {
                    if(item.bConfigurableOutsideContainer)
                        realtimedataitem.bGroupIsCheckable = true;
                }

                // Checked when the current count and width are both non-zero, matching Save, which
                // sets a disable bit when either is zero.
                if (item.uiChannelWidth > 0 && item.uiChannelNbr > 0)
                {
                    realtimedataitem.bIsChecked = true;
                }

                RealTimeDataNode node = null;
                try
                {
                    _view.BeginUpdate();
                    node = new RealTimeDataNode(realtimedataitem, this, parentNode, item);
                    // The view is notified with the node's index under its parent so the new row
                    // appears.
                    RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(node), node));
                }
                finally
                {
                    _view.EndUpdate();
                }
                return node;
            }
            return null;
        }

        /// <summary>
        /// Builds the tree from the function groups; the phase-2 list decides channel checkability
        /// and restores the I/O monitoring state.
        /// </summary>
        public void RefillModel(ArrayList items, ArrayList parameters)
        {
            for(int i = 0; i < items.Count; ++i)
            {
                FunctionGroupItem functionItem = (FunctionGroupItem) items[i];
                // A group gets a row only if at least one of its four channel kinds has a non-zero
                // default count.
                if (functionItem.PDIn.uiChannelNbrDefault > 0 || functionItem.PDOut.uiChannelNbrDefault > 0 || functionItem.DiagIn.uiChannelNbrDefault > 0 || functionItem.DiagOut.uiChannelNbrDefault > 0)
                {
                    RealTimeDataItem groupData = new RealTimeDataItem();
                    groupData.bIsGroup = true;
                    groupData.stName = functionItem.stName;
                    groupData.eidn = functionItem.EIDN;
                    // The group is checked unless both the disable-inputs and the disable-outputs
                    // bits are set in uiConfigFG.
                    if ((functionItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 || (functionItem.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        groupData.bIsChecked = true;
                    }
                    if ( SercosIIIAdaption.SupportDisablingFG)
                    {
                        groupData.bGroupIsCheckable = true;
                    }
                    // A clear enable bit in uiConfigWriteable makes the group non-checkable even
                    // when SupportDisablingFG is on.
                    if ((functionItem.uiConfigWriteable & Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE)== 0)
                    {
                        groupData.bGroupIsCheckable = false;
                    }

                    RealTimeDataNode groupNode = AddFunctionGroup(groupData, functionItem);

                    bool bGroupCheckable = false;

                    // bGroupCheckable becomes true only when a phase-2 item with SE 2 exists for
                    // this group and SupportDisablingFG is on. Only then can its channels be toggled.
                    if (parameters != null)
                    {
                        // Monitoring is reset before the search, so a group without a matching
                        // phase-2 item shows it as off.
                        functionItem.IoMonitoring.bEnabled = false;
                        EIDN item_eidn = new EIDN();
                        item_eidn.Bin = functionItem.EIDN.Bin;
                        item_eidn.uiSE = 2; //ConfigFGDisable
                        for (int j = 0; j < parameters.Count; j++)
                        {
                            IDNITEM item = parameters[j] as IDNITEM;
                            if (item.EIDN.CompareWithoutSI(item_eidn))
                            {
                                // A match makes the group's channels checkable only when
                                // SupportDisablingFG is on.
                                bGroupCheckable = SercosIIIAdaption.SupportDisablingFG;
                                byte[] flags = SercosPropritaryParameterSet.ConvertStringToArray(item.stValue, item.ulSize);
                                // Bit 0x04 is the monitoring bit written by Save; a null, empty or
                                // clear value leaves monitoring off.
                                if(flags == null || flags.Length == 0 || (flags[0] & 4) == 0)
                                {
                                    break;
                                }
                                functionItem.IoMonitoring.bEnabled = true;
                                break;
                            }
                        }
                    }

                    // Children are added in the order diagnosis in, diagnosis out, input, output;
                    // kinds for which AddChannels returns null get no row.
                    AddChannels(groupNode, functionItem.DiagIn, strings.RealtimeDiagIn, bGroupCheckable);
                    AddChannels(groupNode, functionItem.DiagOut, strings.RealtimeDiagOut, bGroupCheckable);
                    AddChannels(groupNode, functionItem.PDIn, strings.RealtimeInput, bGroupCheckable);
                    AddChannels(groupNode, functionItem.PDOut, strings.RealtimeOutput, bGroupCheckable);
                    // The monitoring row is added when either monitoring EIDN is non-zero, is
                    // checkable in every case and has the type BOOL.
                    if (functionItem.IoMonitoring.EIDN_IN.Bin != 0 || functionItem.IoMonitoring.EIDN_OUT.Bin != 0)
                    {
                        RealTimeDataItem mdata = new RealTimeDataItem();
                        mdata.bGroupIsCheckable = true;
                        mdata.stName = strings.RealtimeIoMonitoring;
                        mdata.bIsChecked = functionItem.IoMonitoring.bEnabled;
                        mdata.stType = "BOOL";

                        RealTimeDataNode node = null;
                        try
                        {
                            _view.BeginUpdate();
                            node = new RealTimeDataNode(mdata, this, groupNode, functionItem.IoMonitoring);
                            RaiseInserted(new TreeTableModelEventArgs(groupNode, groupNode.GetIndex(node), node));
                        }
                        finally
                        {
                            _view.EndUpdate();
                        }
                    }
                }
            }
            // Everything is expanded because Reload hides the plus/minus buttons.
            _view.ExpandAll();
        }
    }
}
