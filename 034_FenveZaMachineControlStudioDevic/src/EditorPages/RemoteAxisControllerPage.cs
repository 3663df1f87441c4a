/*
 * Shows a remote axis controller's settings (controller ID, runtime event task and network delay)
 * and keeps them in step with an AxisControllerParameterModel. Register builds the model, gives it
 * with the editor to an UpdateHandler that reloads and saves it, finds the axis connector and
 * fills the controller ID list. Widget handlers write user input into the model, and the model's
 * PropertyChanged calls ApplyValuesToUi, which pushes the named value, or every value when no name
 * is given, back to the widgets and then refreshes the shared property view. When the frame
 * activates the view holding this page, the ID list is rebuilt and the property view refreshed.
 * Unregister disposes the handler and drops the frame subscription.
 */
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.PropertyView;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Device;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    /// <summary>
    /// Editor for remote axis control
    /// </summary>
    public class RemoteAxisControllerPage : UserControl, IAxisEditorPage
    {
        /// <summary>
        /// Opened on the first UpdateModel call after registration and reused afterwards; it stays
        /// null if the opened view is not an IPropertyViewEx3.
        /// </summary>
        private _3S.ElreVia.PropertyView.IPropertyViewEx3 _propertyView = null;

        /// <summary>
        /// Set at the very end of Register, so UpdateModel does nothing until registration has
        /// finished.
        /// </summary>
        private bool _registered = false;
        private AxisControllerParameterModel _configModel = null;
        private UpdateHandler _updateHandler;

        /// <summary>
        /// Connector of the edited axis, fetched in Register and passed to
        /// GetAvailableControllerIDs; it stays null until Register runs.
        /// </summary>
        IConnector _axisConnectorObject;
        private Guid _axisControllerDeviceId = Guid.Empty;

        /// <summary>
        /// Compared only in IsRemoteAxisDevice.
        /// </summary>
        private string _axisId = "1060 0001";

        public RemoteAxisControllerPage()
        {
            InitializeComponent();

            // Paired with the unsubscription in Unregister.
            APEnvironment.Frame.ActiveViewChanged += Frame_ActiveViewChanged;
        }

        private void Frame_ActiveViewChanged(object sender, EventArgs e)
        {
            // The page counts as shown when its fourth parent is the active view; if the control
            // nesting changes, this test never matches and the refresh stops.
            if (APEnvironment.Frame.ActiveView == this.Parent?.Parent?.Parent?.Parent)
            {
                // need to do this as the number of available axes may have chaged event if
                // we've not loaded a new config.
                RepopulateControllerIDs();
                UpdateModel();
            }
        }

        private void _configModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyValuesToUi(e.PropertyName);
        }

        private void comboBoxControllerId_TextChanged(object sender, EventArgs e)
        {
            // TextChanged also fires for typed text and after the item list is cleared, so with no
            // selected item nothing is written.
            if (comboBoxControllerId.SelectedItem == null)
            {
                return;
            }

            // Items are strings, so selecting "3" stores 3m; ApplyValuesToUi selects
            // ControllerId.ToString(), which lets the same string round-trip.
            _configModel.ControllerId = decimal.Parse(comboBoxControllerId.SelectedItem.ToString());
        }

        private void runtimeEventTaskCBox_TextChanged(object sender, EventArgs e)
        {
            // Index 0 is "None" and 1 to 4 are Event0 to Event3, so choosing "Event1" stores 2.
            _configModel.RuntimeEventTask = runtimeEventTaskCBox.SelectedIndex;
        }

        private void syncCtrlNetworkDelay_ValueChanged(object sender, EventArgs e)
        {
            _configModel.SyncControlNetworkDelayUs = syncCtrlNetworkDelay.RoundedValue;
        }

        #region - Interface methods -
        /// <summary> Name to show up in tabs for this user control </summary>
        public String PageName
        {
            get { return "Controller Configuration"; }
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

        public string PageIdentifier => "RemoteAxisControllerConfig";

        /// <summary>
        /// Registers all widgets with the device editor environment so it can inform the respective widgets about changes.
        /// </summary>
        /// <param name="editor">axis connector editor</param>
        public void Register(IConnectorEditor editor)
        {
            // A new model and handler are made on every Register call, and the PropertyChanged
            // subscription is attached to that new model.
            _configModel = new AxisControllerParameterModel();
            _configModel.PropertyChanged += _configModel_PropertyChanged;
            _updateHandler = new UpdateHandler(editor, _configModel);

            // Must come before RepopulateControllerIDs, which reads _axisConnectorObject.
            _axisConnectorObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            // Falls back to Guid.Empty when the connector or its device object is null.
            _axisControllerDeviceId = _axisConnectorObject?.GetDeviceObject()?.MetaObject.ObjectGuid ?? Guid.Empty;
            RepopulateControllerIDs();

            // Runs while _registered is still false, so its UpdateModel call returns early and the
            // property view is not touched during registration.
            ApplyValuesToUi();
            _registered = true;
        }

        /// <summary>
        /// Update all widgets with the new values of the device object
        /// </summary>
        public void Reload()
        {
            _updateHandler.Reload();
        }

        /// <summary>
        /// Save the device object
        /// </summary>
        /// <param name="bCommit">if true commit all pending changes else don't, that is, reset</param>
        public void Save(bool bCommit)
        {
            _updateHandler.Save(bCommit);
        }

        /// <summary>
        /// Unregisters all widgets
        /// </summary>
        /// <param name="editor">axis editor</param>
        public void Unregister(IConnectorEditor editor)
        {
            // Null-conditional so that Unregister without a prior Register does not throw.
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
            // EnableEvents stays false for the whole refresh, including any control handlers that
            // setting the widgets triggers and the model writes those handlers make.
            _configModel.EnableEvents = false;
            try
            {
                // A null or empty name refreshes all three widgets; a specific property name
                // refreshes only its own widget.
                if (string.IsNullOrEmpty(paramName) || (paramName == "ControllerId"))
                {
                    comboBoxControllerId.SelectedItem = _configModel.ControllerId.ToString();
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == "RuntimeEventTask"))
                {
                    // clear existing in tasks drop down
                    runtimeEventTaskCBox.Items.Clear();

                    // add default value to tasks drop down
                    runtimeEventTaskCBox.Items.Add("None");

                    // add 4 events to tasks drop down
                    for (int count = 0; count < 4; count++)
                    {
                        runtimeEventTaskCBox.Items.Add(string.Format("Event{0}", count));
                    }

                    // The list always holds five entries, so the model value must lie between -1
                    // and 4; for example, 3 selects "Event2".
                    runtimeEventTaskCBox.SelectedIndex = (int)_configModel.RuntimeEventTask;
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == "SyncControlNetworkDelayUs"))
                {
                    HelperMethods.SetSpinnerValue(syncCtrlNetworkDelay, _configModel, "SyncControlNetworkDelayUs", true);
                }

                // Called after the widgets are set, so the property view reflects the updated
                // values.
                UpdateModel();
            }
            finally
            {
                // Restored in finally so that an exception while setting a widget does not leave
                // model events switched off.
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

            // Passes this page as the provider whose contents are shown in the property view.
            HelperMethods.UpdatePropertiesView(_propertyView, this);
        }

        /// <summary>
        /// Repopulates the remote axis controller's id drop down
        /// </summary>
        private void RepopulateControllerIDs()
        {
            // get available axis IDs and repopulate the drop down box with them
            comboBoxControllerId.Items.Clear();

            // The list is cleared first so that IDs no longer available disappear; the current
            // selection is lost until ApplyValuesToUi sets it again.
            comboBoxControllerId.Items.AddRange(HelperMethods.GetAvailableControllerIDs(_axisConnectorObject, false).ToArray());
        }

        /// <summary>
        /// Enables or disables input widgets and shows the inactive message when they are disabled.
        /// </summary>
        private void ToggleUserFields(Boolean enable)
        {
            foreach (var box in this.Controls)
            {
                // Looks only at expandable group boxes that are direct children of the page, and
                // then only at their direct children; deeper nested controls are left unchanged.
                if (box is ExpandableGroupBox control)                  // only look in expandable group boxes
                {
                    foreach (var subControl in control.Controls)        // check all the controls in the expandable group boxes
                    {
                        if ((subControl is ComboBox)                    // only enable user input controls.
                             || (subControl is NumericUpDown))
                        {
                            var ctrl = subControl as Control;
                            // Enabled is written only when it differs from the requested state.
                            if ((ctrl != null) && (ctrl.Enabled != enable))
                            {
                                ctrl.Enabled = enable;
                            }
                        }
                    }
                }
            }

            // toggle inactive message
            inactiveLabel.Visible = !enable;
        }

        /// <summary>
        /// True only when the identification has both the Id held in _axisId and type 45003.
        /// </summary>
        private bool IsRemoteAxisDevice(_3S.ElreVia.Core.Device.IDeviceIdentification deviceIdent)
        {
            return deviceIdent.Id == _axisId
                && deviceIdent.Type == 45003;
        }
        #endregion

        #region - Component designer -
        private System.ComponentModel.IContainer components = null;
        private ExpandableGroupBox expGroupBoxControllerConfig;
        private System.Windows.Forms.Label controllerIdLab;
        private System.Windows.Forms.ComboBox runtimeEventTaskCBox;
        private System.Windows.Forms.Label rtimeEventTaskLab;
        private System.Windows.Forms.ComboBox comboBoxControllerId;
        private System.Windows.Forms.Label inactiveLabel;
        /// <summary>
        /// The network delay spinner is limited to 1000 to 10000 with a start value of 3000, and
        /// its units label reads μs; ValueChanged writes RoundedValue to the model.
        /// </summary>
        private NumericUpDownEx syncCtrlNetworkDelay;
        private System.Windows.Forms.Label syncCtrlNwDelayLab;
        private System.Windows.Forms.Label syncCtrlNwDelayUnitsLab;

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

        /// <summary>
        /// Every input widget is placed directly in the single group box, which is the layout
        /// ToggleUserFields searches; this method also wires the TextChanged and ValueChanged
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.expGroupBoxControllerConfig = new ExpandableGroupBox();
            this.syncCtrlNwDelayUnitsLab = new System.Windows.Forms.Label();
            this.syncCtrlNetworkDelay = new NumericUpDownEx();
            this.syncCtrlNwDelayLab = new System.Windows.Forms.Label();
            this.inactiveLabel = new System.Windows.Forms.Label();
            this.comboBoxControllerId = new System.Windows.Forms.ComboBox();
            this.runtimeEventTaskCBox = new System.Windows.Forms.ComboBox();
            this.rtimeEventTaskLab = new System.Windows.Forms.Label();
            this.controllerIdLab = new System.Windows.Forms.Label();
            this.expGroupBoxControllerConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.syncCtrlNetworkDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // expGroupBoxControllerConfig
            // 
            this.expGroupBoxControllerConfig.BackColor = System.Drawing.Color.Transparent;
            this.expGroupBoxControllerConfig.Controls.Add(this.syncCtrlNwDelayUnitsLab);
            this.expGroupBoxControllerConfig.Controls.Add(this.syncCtrlNetworkDelay);
            this.expGroupBoxControllerConfig.Controls.Add(this.syncCtrlNwDelayLab);
            this.expGroupBoxControllerConfig.Controls.Add(this.inactiveLabel);
            this.expGroupBoxControllerConfig.Controls.Add(this.comboBoxControllerId);
            this.expGroupBoxControllerConfig.Controls.Add(this.runtimeEventTaskCBox);
            this.expGroupBoxControllerConfig.Controls.Add(this.rtimeEventTaskLab);
            this.expGroupBoxControllerConfig.Controls.Add(this.controllerIdLab);
            this.expGroupBoxControllerConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.expGroupBoxControllerConfig.ExpandedHeight = 185;
            this.expGroupBoxControllerConfig.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expGroupBoxControllerConfig.HeaderTooltip = null;
            this.expGroupBoxControllerConfig.Location = new System.Drawing.Point(16, 16);
            this.expGroupBoxControllerConfig.Name = "expGroupBoxControllerConfig";
            this.expGroupBoxControllerConfig.Size = new System.Drawing.Size(568, 185);
            this.expGroupBoxControllerConfig.TabIndex = 2;
            this.expGroupBoxControllerConfig.Text = "Setup";
            // 
            // syncCtrlNwDelayUnitsLab
            // 
            this.syncCtrlNwDelayUnitsLab.AutoSize = true;
            this.syncCtrlNwDelayUnitsLab.Location = new System.Drawing.Point(226, 87);
            this.syncCtrlNwDelayUnitsLab.Name = "syncCtrlNwDelayUnitsLab";
            this.syncCtrlNwDelayUnitsLab.Size = new System.Drawing.Size(18, 13);
            this.syncCtrlNwDelayUnitsLab.TabIndex = 9;
            this.syncCtrlNwDelayUnitsLab.Text = "μs";
            // 
            // syncCtrlNetworkDelay
            // 
            this.syncCtrlNetworkDelay.Location = new System.Drawing.Point(157, 83);
            this.syncCtrlNetworkDelay.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.syncCtrlNetworkDelay.Minimum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.syncCtrlNetworkDelay.Name = "syncCtrlNetworkDelay";
            this.syncCtrlNetworkDelay.Size = new System.Drawing.Size(63, 21);
            this.syncCtrlNetworkDelay.TabIndex = 8;
            this.syncCtrlNetworkDelay.Value = new decimal(new int[] { 3000, 0, 0, 0 });
            this.syncCtrlNetworkDelay.ValueChanged += new System.EventHandler(this.syncCtrlNetworkDelay_ValueChanged);
            // 
            // syncCtrlNwDelayLab
            // 
            this.syncCtrlNwDelayLab.AutoSize = true;
            this.syncCtrlNwDelayLab.Location = new System.Drawing.Point(35, 87);
            this.syncCtrlNwDelayLab.Name = "syncCtrlNwDelayLab";
            this.syncCtrlNwDelayLab.Size = new System.Drawing.Size(77, 13);
            this.syncCtrlNwDelayLab.TabIndex = 7;
            this.syncCtrlNwDelayLab.Text = "Network Delay";
            // 
            // inactiveLabel
            // 
            this.inactiveLabel.AutoSize = true;
            this.inactiveLabel.ForeColor = System.Drawing.Color.Blue;
            this.inactiveLabel.Location = new System.Drawing.Point(35, 129);
            this.inactiveLabel.Name = "inactiveLabel";
            this.inactiveLabel.Size = new System.Drawing.Size(433, 26);
            this.inactiveLabel.TabIndex = 6;
            this.inactiveLabel.Text = "Setup options cannot be changed when remote axis controller is disabled.\r\nController will be automatically enabled when one or more remote axis have been added.";
            this.inactiveLabel.Visible = false;
            // 
            // comboBoxControllerId
            // 
            this.comboBoxControllerId.FormattingEnabled = true;
            this.comboBoxControllerId.Location = new System.Drawing.Point(157, 30);
            this.comboBoxControllerId.Name = "comboBoxControllerId";
            this.comboBoxControllerId.Size = new System.Drawing.Size(94, 21);
            this.comboBoxControllerId.TabIndex = 5;
            this.comboBoxControllerId.TextChanged += new System.EventHandler(this.comboBoxControllerId_TextChanged);
            // 
            // runtimeEventTaskCBox
            // 
            this.runtimeEventTaskCBox.FormattingEnabled = true;
            this.runtimeEventTaskCBox.Location = new System.Drawing.Point(157, 55);
            this.runtimeEventTaskCBox.Name = "runtimeEventTaskCBox";
            this.runtimeEventTaskCBox.Size = new System.Drawing.Size(94, 21);
            this.runtimeEventTaskCBox.TabIndex = 4;
            this.runtimeEventTaskCBox.TextChanged += new System.EventHandler(this.runtimeEventTaskCBox_TextChanged);
            // 
            // rtimeEventTaskLab
            // 
            this.rtimeEventTaskLab.AutoSize = true;
            this.rtimeEventTaskLab.Location = new System.Drawing.Point(35, 58);
            this.rtimeEventTaskLab.Name = "rtimeEventTaskLab";
            this.rtimeEventTaskLab.Size = new System.Drawing.Size(102, 13);
            this.rtimeEventTaskLab.TabIndex = 3;
            this.rtimeEventTaskLab.Text = "Runtime Event Task";
            // 
            // controllerIdLab
            // 
            this.controllerIdLab.AutoSize = true;
            this.controllerIdLab.Location = new System.Drawing.Point(35, 30);
            this.controllerIdLab.Name = "controllerIdLab";
            this.controllerIdLab.Size = new System.Drawing.Size(68, 13);
            this.controllerIdLab.TabIndex = 1;
            this.controllerIdLab.Text = "Controller ID";
            // 
            // RemoteAxisControllerPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.expGroupBoxControllerConfig);
            this.Name = "RemoteAxisControllerPage";
            this.Padding = new System.Windows.Forms.Padding(16);
            this.Size = new System.Drawing.Size(600, 400);
            this.expGroupBoxControllerConfig.ResumeLayout(false);
            this.expGroupBoxControllerConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.syncCtrlNetworkDelay)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
