/*
 * Shows a read-only summary of a Sercos III module: input and output process-data lengths in
 * bytes, slot number and module type code. Refreshing is deferred: a ParameterChanged event from
 * the connector editor frame only sets a flag, and the next Paint calls Reload and clears it.
 * Reload needs ConnectorEditorFrame, ConnectorId and Editor to be set first, because it reads the
 * connector's parameters and the editor's function groups. Save stores nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using _3S.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// This user control displays the module data.
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/_serc_edt_module_general.htm")]
    [AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/sercos3_module.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/sercos3_configurationmodul.htm")]
    public class SercosModulPage : System.Windows.Forms.UserControl,IEditorPage,IEditorPageAppearance
    {
        /// <summary>
        /// The frame supplies connectors and ParameterChanged events; _ConnectorId selects which of
        /// its connectors Reload reads.
        /// </summary>
        IConnectorEditorFrame _ParentFrame = null;
        int _ConnectorId = 0;
        /// <summary>
        /// Reload reads FuncGroups from this editor's Conditions, so Editor must be set before the
        /// first reload.
        /// </summary>
        Sercos3BaseEditor _editor;
        /// <summary>
        /// Starts as false, so no values are computed until the frame reports its first parameter
        /// change.
        /// </summary>
        bool _bReload = false;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbOutputLength;
        private System.Windows.Forms.TextBox _tbInputLength;
        private System.Windows.Forms.TextBox _tbModuleType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolTip toolTip1;
        private TextBox _tbSlotNumber;
        private Label label4;
        #region constructor,destructor
        public SercosModulPage()
            : base()
        {
            InitializeComponent();
        }
        #endregion constructor,destructor

        #region Properties

        public Sercos3BaseEditor Editor
        {
            get { return _editor;}
            set { _editor = value; }
        }

        #endregion Properties

        /// <summary>
        /// Sets the Editor Frame to be the Parent for this Page
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // A null value unsubscribes the page from the current frame. A non-null value is
                // stored and subscribed to ParameterChanged.
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                }
            }
        }

        /// <summary>
        /// Sets the identifier for this Connector, the Page depends on.
        /// </summary>
        public int ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        #region IEditorPage Members

        /// <summary>
        /// Returns the Control Object
        /// </summary>
        public System.Windows.Forms.Control Control { get { return this; } }

        /// <summary>
        /// Returns the Icon for this page (null = this page do not have an Icon)
        /// </summary>
        public System.Drawing.Icon Icon {get{ return null;}}

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        public string PageName
        {
            get
            {
                return strings.Sercos3ModulPageName;
            }
        }

        #endregion


        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Only marks the page as stale. The work happens on the next Paint, so several changes
            // before that paint lead to a single reload.
            _bReload = true;
            return;
        }

        /// <summary>
        /// Reloads the page. Used when something changed in the corresponding Connector's content.
        /// </summary>
        public void Reload()
        {
            // Reload requires ConnectorEditorFrame to be set; a null connector only skips the
            // module type field.
            IConnector connector = ConnectorEditorFrame.GetConnector(_ConnectorId, false);
            
            int lineLengthBits,lineLengthBitsIN,lineLengthBitsOUT;
            lineLengthBits = lineLengthBitsIN = lineLengthBitsOUT = 0;

            // An exception anywhere in the loop, such as a null Editor, ends the summing early,
            // and the partial totals are still shown.
            try
            {
                for (int i = 0; i < _editor.Conditions.FuncGroups.Count; i++)
			    {
			        FunctionGroupItem item = (FunctionGroupItem)_editor.Conditions.FuncGroups[i];

                    // Each group adds its process-data bits (channel width times channel count)
                    // unless the matching disable bit is set in uiConfigFG.
                    if ((item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                    {
                        lineLengthBitsIN = lineLengthBitsIN + (item.PDIn.uiChannelWidth * item.PDIn.uiChannelNbr);
                    }

                    if ((item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        lineLengthBitsOUT = lineLengthBitsOUT + (item.PDOut.uiChannelWidth * item.PDOut.uiChannelNbr);
                    }

                    // Diagnostic channels count in both directions whenever at least one direction
                    // of the group is enabled.
                    if ((item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 || (item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        lineLengthBitsIN = lineLengthBitsIN + (item.DiagIn.uiChannelWidth * item.DiagIn.uiChannelNbr);
                        lineLengthBitsOUT = lineLengthBitsOUT + (item.DiagOut.uiChannelWidth * item.DiagOut.uiChannelNbr);
                    }
			    }
            }
            catch { }

            // Bits are rounded up to whole bytes. Sixteen-bit-by-4 process channels plus
            // 8-bit-by-1 diagnostic give 72 bits, and (72+7)/8 = 9; a single bit still shows as 1.
            lineLengthBits = (lineLengthBitsIN+7)/8;
            _tbInputLength.Text = lineLengthBits.ToString(); 
            lineLengthBits = (lineLengthBitsOUT+7)/8;
            _tbOutputLength.Text = lineLengthBits.ToString(); 

            // The helper is given the connector, fetched a second time, and supplies the slot
            // number through ModuleInstance.
            Sercos3ConfigHelper helper = new Sercos3ConfigHelper(ConnectorEditorFrame.GetConnector(ConnectorId, false));
            _tbSlotNumber.Text = helper.ModuleInstance.ToString();

            // If there is no connector or no MODULTYPECODESOLL parameter, the module type box
            // keeps its previous text.
            if (connector != null && connector.HostParameterSet.Contains(Sercos3Constants.MODULTYPECODESOLL))
            {
                ulong ulValue = 0;
                string stValue = connector.HostParameterSet.GetParameter(Sercos3Constants.MODULTYPECODESOLL).Value;
                // A non-numeric or null value writes 0 to the field.
                try
                {
                    ulong.TryParse(stValue, out ulValue);
                }
                finally
                {
                    // The finally block formats the parsed number as an unsigned decimal through
                    // the IEC converter.
                    IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Mnemonic);
                    _tbModuleType.Text = converter.GetInteger(ulValue, TypeClass.FundamentalUnsignedDecimal);           
                }
            }

        }
        
        /// <summary>
        /// Save the Page data to the corresponding Connector object
        /// </summary>
        /// <param name="bCommit">True, if the data should be saved permantly.</param>
        /// <remarks>If bCommit = false, the data should only be saved into a 'temporary' buffer 
        /// to be able to handle a cancel.</remarks>
        public void Save(bool bCommit)
        {
        }

		/// <summary>
		/// PaintEventHandler: Reads modul and pdi parameter for the first time, in the online view.
		/// </summary>
		private void SercosModulPage_Paint(object sender, PaintEventArgs e)
		{
			// Reload runs before the flag is cleared, so if it throws, the flag stays set and the
			// next paint tries again.
			if (_bReload)
			{
				Reload();
				_bReload= false;
			}
		}

        public string PageIdentifier
        {
            get
            { 
                return Sercos3Constants.SERCOSIIIMODULEPAGE; 
            }
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the tooltip, only on explicit disposal.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosModulPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._tbSlotNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this._tbOutputLength = new System.Windows.Forms.TextBox();
            this._tbInputLength = new System.Windows.Forms.TextBox();
            this._tbModuleType = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._tbSlotNumber);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._tbOutputLength);
            this.groupBox1.Controls.Add(this._tbInputLength);
            this.groupBox1.Controls.Add(this._tbModuleType);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _tbOutputLength
            // 
            resources.ApplyResources(this._tbOutputLength, "_tbOutputLength");
            this._tbOutputLength.Name = "_tbOutputLength";
            this._tbOutputLength.ReadOnly = true;
            // 
            // _tbInputLength
            // 
            resources.ApplyResources(this._tbInputLength, "_tbInputLength");
            this._tbInputLength.Name = "_tbInputLength";
            this._tbInputLength.ReadOnly = true;
            // 
            // _tbModuleType
            // 
            resources.ApplyResources(this._tbModuleType, "_tbModuleType");
            this._tbModuleType.Name = "_tbModuleType";
            this._tbModuleType.ReadOnly = true;
            this.toolTip1.SetToolTip(this._tbModuleType, resources.GetString("_tbModuleType.ToolTip"));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbSlotNumber
            // 
            resources.ApplyResources(this._tbSlotNumber, "_tbSlotNumber");
            this._tbSlotNumber.Name = "_tbSlotNumber";
            this._tbSlotNumber.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // SercosModulPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "SercosModulPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosModulPage_Paint);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
