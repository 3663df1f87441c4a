using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using System.ComponentModel;
using System;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.PropertyView;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Device;
using MessageDialogs = FenveZa.Elrevia.Customisation.MessageDialogs;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// Editor for remote axis control
    /// </summary>
    public class AxisRemoteStatusPage : UserControl, IAxisEditorPage, IPropertyViewModelProvider
    {

        private _3S.ElreVia.PropertyView.IPropertyViewEx3 _propertyView = null;

        private bool _registered = false;
        private FeedbackScalingParameterModel _configModel = null;
        private UpdateHandler _updateHandler;

        public AxisRemoteStatusPage()
        {
            InitializeComponent();

            APEnvironment.Frame.ActiveViewChanged += Frame_ActiveViewChanged;
        }

        private void Frame_ActiveViewChanged(object sender, EventArgs e)
        {
            // The same four-level parent check as the controller page; only the property view is
            // refreshed because this page has no lists to repopulate.
            if (APEnvironment.Frame.ActiveView == this.Parent?.Parent?.Parent?.Parent)
            {
                UpdateModel();
            }
        }

        private void _configModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyValuesToUi(e.PropertyName);
        }

        #region - Interface methods -
        /// <summary> Name to show up in tabs for this user control </summary>
        public String PageName
        {
            get { return "Status and Diagnostics"; }
        }

        /// <summary>
        /// Icon used in the tab for the this page 
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The control in which and gets displayed
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return (this); }
        }
        #endregion

        #region - IAxisEditorPage interface -

        public string PageIdentifier => "AxisRemoteStatus";

        /// <summary>
        /// The empty name, empty node array and null comparer and filter mean this page gives the
        /// property view no content of its own.
        /// </summary>
        public string ProviderName => string.Empty;

        public IPropertyViewNode[] PropertyRootNodes => new IPropertyViewNode[0];

        public IPropertyViewComparer PropertyComparer => null;

        public IPropertyViewFilter PropertyFilter => null;

        public event PropertyViewModelEventHandler ChangedProperties;

        /// <summary>
        /// Registers all widgets with the device editor environment so it can inform the respective widgets about changes.
        /// </summary>
        /// <param name="editor">axis connector editor</param>
        public void Register(IConnectorEditor editor)
        {
            // FeedbackScalingParameterModel is used only to drive the update handler and events;
            // no widget on this page is bound to it.
            _configModel = new FeedbackScalingParameterModel();
            _configModel.PropertyChanged += _configModel_PropertyChanged;
            _updateHandler = new UpdateHandler(editor, _configModel);

            // As on the controller page, this call runs before _registered is set, so its property
            // view refresh is skipped.
            ApplyValuesToUi();
            _registered = true;
        }

        /// <summary>
        /// Update all widgets with the new values of the device object
        /// </summary>
        public void Reload()
        {
            // Reload is delegated even though Save is empty, so model values can be refreshed but
            // never written back from this page.
            _updateHandler.Reload();
        }

        /// <summary>
        /// Save the device object
        /// </summary>
        /// <param name="bCommit">if true commit all pending changes else don't, that is, reset</param>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Unregisters all widgets
        /// </summary>
        /// <param name="editor">axis editor</param>
        public void Unregister(IConnectorEditor editor)
        {
            _updateHandler?.Dispose();

            APEnvironment.Frame.ActiveViewChanged -= Frame_ActiveViewChanged;     
        }

        #endregion

        #region - Update all widget values -
        /// <summary>
        /// Update all widgets with the values of the configuration model.
        /// </summary>
        private void ApplyValuesToUi()
        {
            ApplyValuesToUi(null);
        }

        /// <summary>
        /// Update all widgets with the values of the configuration model.
        /// </summary>
        /// <param name="paramName">name of the parameter changed </param>
        private void ApplyValuesToUi(String paramName)
        {
            // Events are suppressed only around the property view refresh, with the same finally
            // restore as the controller page.
            _configModel.EnableEvents = false;
            try
            {
                UpdateModel();
            }
            finally
            {
                _configModel.EnableEvents = true;
            }
        }

        private void UpdateModel()
        {
            if (!_registered)
            {
                return;
            }

            if (_propertyView == null)
            {
                _propertyView = APEnvironment.Engine.Frame.OpenView(ViewGuids.Elrevia.PropertyView, null) as IPropertyViewEx3;
            }

            HelperMethods.UpdatePropertiesView(_propertyView, this);
        }
        #endregion

        #region - Component designer -
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel horiztonalScrollPanel;
        private ExpandableGroupBox expandableGroupBoxRemoteAxis;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelRemoteDriveModel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.horiztonalScrollPanel = new System.Windows.Forms.Panel();
            this.expandableGroupBoxRemoteAxis = new ExpandableGroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelRemoteDriveModel = new System.Windows.Forms.Label();
            this.expandableGroupBoxRemoteAxis.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // horiztonalScrollPanel
            // 
            this.horiztonalScrollPanel.Location = new System.Drawing.Point(0, 0);
            this.horiztonalScrollPanel.Name = "horiztonalScrollPanel";
            this.horiztonalScrollPanel.Size = new System.Drawing.Size(686, 10);
            this.horiztonalScrollPanel.TabIndex = 1;
            // 
            // expandableGroupBoxRemoteAxis
            // 
            this.expandableGroupBoxRemoteAxis.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxRemoteAxis.Controls.Add(this.panel1);
            this.expandableGroupBoxRemoteAxis.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBoxRemoteAxis.ExpandedHeight = 115;
            this.expandableGroupBoxRemoteAxis.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxRemoteAxis.HeaderTooltip = null;
            this.expandableGroupBoxRemoteAxis.Location = new System.Drawing.Point(16, 16);
            this.expandableGroupBoxRemoteAxis.Name = "expandableGroupBoxRemoteAxis";
            this.expandableGroupBoxRemoteAxis.Size = new System.Drawing.Size(673, 115);
            this.expandableGroupBoxRemoteAxis.TabIndex = 2;
            this.expandableGroupBoxRemoteAxis.Text = "Status and Diagnostics";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelRemoteDriveModel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(673, 27);
            this.panel1.TabIndex = 1;
            // 
            // labelRemoteDriveModel
            // 
            this.labelRemoteDriveModel.AutoSize = true;
            this.labelRemoteDriveModel.Location = new System.Drawing.Point(35, 9);
            this.labelRemoteDriveModel.Name = "labelRemoteDriveModel";
            this.labelRemoteDriveModel.Size = new System.Drawing.Size(242, 13);
            this.labelRemoteDriveModel.TabIndex = 0;
            this.labelRemoteDriveModel.Text = "Placeholder - Status and diagnostics content TBC";
            // 
            // AxisRemoteStatusPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.expandableGroupBoxRemoteAxis);
            this.Controls.Add(this.horiztonalScrollPanel);
            this.Name = "AxisRemoteStatusPage";
            this.Padding = new System.Windows.Forms.Padding(16);
            this.Size = new System.Drawing.Size(705, 585);
            this.expandableGroupBoxRemoteAxis.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }


    /// <summary>
    /// Describes the decimal places change warning
    /// </summary>
    [TypeGuid("{06940257-6F1C-4858-8905-197C14B5C529}")]
    class DpChangeWarningMessageDialog : MessageDialogs.ISupressibleMessageDialog
    {
        /// <summary>
        /// Caption of the warning message.
        /// </summary>
        public string Caption => "Decimal places change";

        /// <summary>
        /// This value defines in which group of message dialogs the message dialog appears in the options dialog.
        /// </summary>
        public string Group => "PLCopen Axis";

        /// <summary>
        /// Icon used by the message dialog
        /// </summary>
        public MessageDialogs.MessageDialogStandardIcon Icon => MessageDialogs.MessageDialogStandardIcon.Information;

        /// <summary>
        /// Text of the suppressible dialog: a change in decimal places rescales other parameters,
        /// and values outside the new limits are adjusted.
        /// </summary>
        public string Text => "Please note that the change to decimal places affects the scaling resolution of other parameters. These will be automatically adjusted if outside of the updated minimum and maximum limits.";
    }
}
