using System.ComponentModel;
using System.Windows.Forms;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    partial class ConfigureEdgeGatewayControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SplitContainer splitContainer1;
        private GroupBox _edgeGroupBox;
        private GroupBox _serverGroupBox;
        private TableLayoutPanel _edgeGatewayTableLayoutPanel;
        private Label label_GatewayAddress;
        private Label label_GatewayPort;
        private ComboBox _edgeGatewayAddressComboBox;
        private Button _checkRefreshGatewayButton;
        private Button _connectButton;
        private ToolTip _toolTips;
        private Button _replaceButton;
        private Button _renewCertButton;
        private Button _disableButton;
        private Button _enableButton;
        private Button _repairButton;
        private Button _disconnectButton;
        private ErrorProvider _Errors;
        private Label _versionLabel;
        private Label _configModeEnabledLabel;
        private Label _edgeServerUrlLabel;
        private Label _edgeCertificateStateLabel;
        private Label _edgeCertThumbPrintLabel;
        private Label _targetIdTypeLabel;
        private Label _vendorLabel;
        private Label _gatewayNameLabel;
        private TextBox _targetIdTypeTextBox;
        private TextBox _coreVersionTextBox;
        private TextBox _versionNameTextBox;
        private TextBox _vendorNameTextBox;
        private TextBox _runtimeNameTextBox;
        private TextBox _edgeCertThumbPrintTextBox;
        private Label _edgeCommunicationEnabledLabel;
        private FlowLayoutPanel _ConfigModeFlowLayoutPanel;
        private Label _ConfigModeIsEnabledLabel;
        private LinkLabel _configModeDisabledCheckHelpLinkLabel;
        private FlowLayoutPanel _edgeCommunicationStatePanel;
        private Label _edgeCommunicationIsEnabledLabel;
        private Label _edgeCommunicationIsDisabledLabel;
        private TextBox _edgeServerUrlTextBox;
        private TextBox _edgeCertificateStateTextBox;
        private TableLayoutPanel _serverInfoTableLayoutPanel;
        private Label _serverServerUrlLabel;
        private ComboBox _serverUrlComboBox;
        private Label _knownGatewaysLabel;
        private ListBox _knownGatewaysListBox;
        private Label _gatewayOnServerName;
        private Label _gatewayOnServerDescription;
        private Label _secondaryCertOnServerLabel;
        private Label _primaryCertOnServerLabel;
        private LinkLabel _showEdgeGatewayOnServerLinkLabel;
        private LinkLabel _networkScanOnServerLinkLabel;
        private TextBox _gatewayOnServerNameTextBox;
        private TextBox _gatewayOnServerDescriptionTextBox;
        private TextBox _primaryCertOnServerTextBox;
        private TextBox _secondaryCertOnServerTextBox;
        private Button _checkRefreshServerButton;
        private NumericUpDown _edgeGatewayPortNumeric;
        private Label _coreNodeName;
        private Label _edgeCommunicationNotConfiguredLabel;
        private Label _certStateLabel;
        private TextBox _certStateTextBox;
        private FlowLayoutPanel _edgeActionsFlowLayoutPanel;
        private CheckBox _autoDisableConfigMode;
        private Button _disableConfigModeButton;
        private FlowLayoutPanel _serverActionsFlowLayoutPanel;
        private FlowLayoutPanel _checkBoxFlowLayoutPanel;
        private CheckBox _showDetailsCheckbox;
        private TextBox _gatewayOnServerTextBox;
        private Label _gatewayOnServerLabel;
        private Label _proxyUrlLabel;
        private TextBox _proxyUrlTextBox;
        private Label _proxyUserLabel;
        private TextBox _proxyUserTextBox;
        private Label _proxyPasswordLabel;
        private TextBox _proxyPasswordTextBox;
        private Button _saveProxySettingsButton;
        private FlowLayoutPanel _proxyActionFlowLayout;
        private Button _deleteProxySettingsButton;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureEdgeGatewayControl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._edgeGroupBox = new System.Windows.Forms.GroupBox();
            this._edgeGatewayTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._autoDisableConfigMode = new System.Windows.Forms.CheckBox();
            this._targetIdTypeTextBox = new System.Windows.Forms.TextBox();
            this._coreVersionTextBox = new System.Windows.Forms.TextBox();
            this._versionNameTextBox = new System.Windows.Forms.TextBox();
            this._vendorNameTextBox = new System.Windows.Forms.TextBox();
            this._runtimeNameTextBox = new System.Windows.Forms.TextBox();
            this._edgeCertThumbPrintTextBox = new System.Windows.Forms.TextBox();
            this.label_GatewayAddress = new System.Windows.Forms.Label();
            this.label_GatewayPort = new System.Windows.Forms.Label();
            this._edgeGatewayAddressComboBox = new System.Windows.Forms.ComboBox();
            this._checkRefreshGatewayButton = new System.Windows.Forms.Button();
            this._configModeEnabledLabel = new System.Windows.Forms.Label();
            this._edgeServerUrlLabel = new System.Windows.Forms.Label();
            this._targetIdTypeLabel = new System.Windows.Forms.Label();
            this._coreNodeName = new System.Windows.Forms.Label();
            this._versionLabel = new System.Windows.Forms.Label();
            this._vendorLabel = new System.Windows.Forms.Label();
            this._gatewayNameLabel = new System.Windows.Forms.Label();
            this._edgeCertThumbPrintLabel = new System.Windows.Forms.Label();
            this._edgeCertificateStateLabel = new System.Windows.Forms.Label();
            this._edgeCommunicationEnabledLabel = new System.Windows.Forms.Label();
            this._ConfigModeFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._ConfigModeIsEnabledLabel = new System.Windows.Forms.Label();
            this._configModeDisabledCheckHelpLinkLabel = new System.Windows.Forms.LinkLabel();
            this._disableConfigModeButton = new System.Windows.Forms.Button();
            this._edgeCommunicationStatePanel = new System.Windows.Forms.FlowLayoutPanel();
            this._edgeCommunicationIsEnabledLabel = new System.Windows.Forms.Label();
            this._edgeCommunicationIsDisabledLabel = new System.Windows.Forms.Label();
            this._edgeCommunicationNotConfiguredLabel = new System.Windows.Forms.Label();
            this._edgeServerUrlTextBox = new System.Windows.Forms.TextBox();
            this._edgeCertificateStateTextBox = new System.Windows.Forms.TextBox();
            this._edgeGatewayPortNumeric = new System.Windows.Forms.NumericUpDown();
            this._edgeActionsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._disconnectButton = new System.Windows.Forms.Button();
            this._enableButton = new System.Windows.Forms.Button();
            this._disableButton = new System.Windows.Forms.Button();
            this._proxyUrlLabel = new System.Windows.Forms.Label();
            this._proxyUrlTextBox = new System.Windows.Forms.TextBox();
            this._proxyUserLabel = new System.Windows.Forms.Label();
            this._proxyUserTextBox = new System.Windows.Forms.TextBox();
            this._proxyPasswordLabel = new System.Windows.Forms.Label();
            this._proxyPasswordTextBox = new System.Windows.Forms.TextBox();
            this._proxyActionFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this._deleteProxySettingsButton = new System.Windows.Forms.Button();
            this._saveProxySettingsButton = new System.Windows.Forms.Button();
            this._serverGroupBox = new System.Windows.Forms.GroupBox();
            this._serverInfoTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._checkRefreshServerButton = new System.Windows.Forms.Button();
            this._connectButton = new System.Windows.Forms.Button();
            this._serverServerUrlLabel = new System.Windows.Forms.Label();
            this._serverUrlComboBox = new System.Windows.Forms.ComboBox();
            this._knownGatewaysLabel = new System.Windows.Forms.Label();
            this._knownGatewaysListBox = new System.Windows.Forms.ListBox();
            this._gatewayOnServerName = new System.Windows.Forms.Label();
            this._gatewayOnServerDescription = new System.Windows.Forms.Label();
            this._secondaryCertOnServerLabel = new System.Windows.Forms.Label();
            this._primaryCertOnServerLabel = new System.Windows.Forms.Label();
            this._showEdgeGatewayOnServerLinkLabel = new System.Windows.Forms.LinkLabel();
            this._networkScanOnServerLinkLabel = new System.Windows.Forms.LinkLabel();
            this._gatewayOnServerNameTextBox = new System.Windows.Forms.TextBox();
            this._gatewayOnServerDescriptionTextBox = new System.Windows.Forms.TextBox();
            this._primaryCertOnServerTextBox = new System.Windows.Forms.TextBox();
            this._secondaryCertOnServerTextBox = new System.Windows.Forms.TextBox();
            this._certStateLabel = new System.Windows.Forms.Label();
            this._certStateTextBox = new System.Windows.Forms.TextBox();
            this._serverActionsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._repairButton = new System.Windows.Forms.Button();
            this._renewCertButton = new System.Windows.Forms.Button();
            this._replaceButton = new System.Windows.Forms.Button();
            this._gatewayOnServerTextBox = new System.Windows.Forms.TextBox();
            this._gatewayOnServerLabel = new System.Windows.Forms.Label();
            this._Errors = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTips = new System.Windows.Forms.ToolTip(this.components);
            this._checkBoxFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._showDetailsCheckbox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._edgeGroupBox.SuspendLayout();
            this._edgeGatewayTableLayoutPanel.SuspendLayout();
            this._ConfigModeFlowLayoutPanel.SuspendLayout();
            this._edgeCommunicationStatePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._edgeGatewayPortNumeric)).BeginInit();
            this._edgeActionsFlowLayoutPanel.SuspendLayout();
            this._proxyActionFlowLayout.SuspendLayout();
            this._serverGroupBox.SuspendLayout();
            this._serverInfoTableLayoutPanel.SuspendLayout();
            this._serverActionsFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._Errors)).BeginInit();
            this._checkBoxFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this._edgeGroupBox);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this._serverGroupBox);
            // 
            // _edgeGroupBox
            // 
            resources.ApplyResources(this._edgeGroupBox, "_edgeGroupBox");
            this._edgeGroupBox.Controls.Add(this._edgeGatewayTableLayoutPanel);
            this._edgeGroupBox.Name = "_edgeGroupBox";
            this._edgeGroupBox.TabStop = false;
            // 
            // _edgeGatewayTableLayoutPanel
            // 
            resources.ApplyResources(this._edgeGatewayTableLayoutPanel, "_edgeGatewayTableLayoutPanel");
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._autoDisableConfigMode, 1, 4);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._targetIdTypeTextBox, 1, 18);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._coreVersionTextBox, 1, 17);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._versionNameTextBox, 1, 16);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._vendorNameTextBox, 1, 15);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._runtimeNameTextBox, 1, 14);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCertThumbPrintTextBox, 1, 13);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this.label_GatewayAddress, 0, 0);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this.label_GatewayPort, 0, 1);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeGatewayAddressComboBox, 1, 0);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._checkRefreshGatewayButton, 1, 2);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._configModeEnabledLabel, 0, 3);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeServerUrlLabel, 0, 10);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._targetIdTypeLabel, 0, 18);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._coreNodeName, 0, 17);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._versionLabel, 0, 16);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._vendorLabel, 0, 15);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._gatewayNameLabel, 0, 14);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCertThumbPrintLabel, 0, 13);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCertificateStateLabel, 0, 11);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCommunicationEnabledLabel, 0, 9);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._ConfigModeFlowLayoutPanel, 1, 3);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCommunicationStatePanel, 1, 9);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeServerUrlTextBox, 1, 10);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeCertificateStateTextBox, 1, 11);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeGatewayPortNumeric, 1, 1);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._edgeActionsFlowLayoutPanel, 0, 12);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyUrlLabel, 0, 5);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyUrlTextBox, 1, 5);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyUserLabel, 0, 6);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyUserTextBox, 1, 6);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyPasswordLabel, 0, 7);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyPasswordTextBox, 1, 7);
            this._edgeGatewayTableLayoutPanel.Controls.Add(this._proxyActionFlowLayout, 1, 8);
            this._edgeGatewayTableLayoutPanel.Name = "_edgeGatewayTableLayoutPanel";
            // 
            // _autoDisableConfigMode
            // 
            resources.ApplyResources(this._autoDisableConfigMode, "_autoDisableConfigMode");
            this._autoDisableConfigMode.Checked = true;
            this._autoDisableConfigMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this._autoDisableConfigMode.Name = "_autoDisableConfigMode";
            this._autoDisableConfigMode.UseVisualStyleBackColor = true;
            // 
            // _targetIdTypeTextBox
            // 
            resources.ApplyResources(this._targetIdTypeTextBox, "_targetIdTypeTextBox");
            this._targetIdTypeTextBox.Name = "_targetIdTypeTextBox";
            this._targetIdTypeTextBox.ReadOnly = true;
            // 
            // _coreVersionTextBox
            // 
            resources.ApplyResources(this._coreVersionTextBox, "_coreVersionTextBox");
            this._coreVersionTextBox.Name = "_coreVersionTextBox";
            this._coreVersionTextBox.ReadOnly = true;
            // 
            // _versionNameTextBox
            // 
            resources.ApplyResources(this._versionNameTextBox, "_versionNameTextBox");
            this._versionNameTextBox.Name = "_versionNameTextBox";
            this._versionNameTextBox.ReadOnly = true;
            // 
            // _vendorNameTextBox
            // 
            resources.ApplyResources(this._vendorNameTextBox, "_vendorNameTextBox");
            this._vendorNameTextBox.Name = "_vendorNameTextBox";
            this._vendorNameTextBox.ReadOnly = true;
            // 
            // _runtimeNameTextBox
            // 
            resources.ApplyResources(this._runtimeNameTextBox, "_runtimeNameTextBox");
            this._runtimeNameTextBox.Name = "_runtimeNameTextBox";
            this._runtimeNameTextBox.ReadOnly = true;
            // 
            // _edgeCertThumbPrintTextBox
            // 
            resources.ApplyResources(this._edgeCertThumbPrintTextBox, "_edgeCertThumbPrintTextBox");
            this._edgeCertThumbPrintTextBox.Name = "_edgeCertThumbPrintTextBox";
            this._edgeCertThumbPrintTextBox.ReadOnly = true;
            // 
            // label_GatewayAddress
            // 
            resources.ApplyResources(this.label_GatewayAddress, "label_GatewayAddress");
            this.label_GatewayAddress.Name = "label_GatewayAddress";
            this._toolTips.SetToolTip(this.label_GatewayAddress, resources.GetString("label_GatewayAddress.ToolTip"));
            // 
            // label_GatewayPort
            // 
            resources.ApplyResources(this.label_GatewayPort, "label_GatewayPort");
            this.label_GatewayPort.Name = "label_GatewayPort";
            // 
            // _edgeGatewayAddressComboBox
            // 
            this._edgeGatewayAddressComboBox.DisplayMember = "Text";
            resources.ApplyResources(this._edgeGatewayAddressComboBox, "_edgeGatewayAddressComboBox");
            this._edgeGatewayAddressComboBox.FormattingEnabled = true;
            this._Errors.SetIconPadding(this._edgeGatewayAddressComboBox, ((int)(resources.GetObject("_edgeGatewayAddressComboBox.IconPadding"))));
            this._edgeGatewayAddressComboBox.Name = "_edgeGatewayAddressComboBox";
            this._edgeGatewayAddressComboBox.Sorted = true;
            this._edgeGatewayAddressComboBox.ValueMember = "Host";
            this._edgeGatewayAddressComboBox.DropDown += new System.EventHandler(this._edgeGatewayAddressComboBox_DropDown);
            this._edgeGatewayAddressComboBox.SelectedIndexChanged += new System.EventHandler(this._configuredLocalGatewaysComboBox_SelectedIndexChanged);
            this._edgeGatewayAddressComboBox.TextChanged += new System.EventHandler(this._edgeGatewayAddressComboBox_TextChanged);
            this._edgeGatewayAddressComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this._edgeGatewayAddressEnterKeypress);
            // 
            // _checkRefreshGatewayButton
            // 
            resources.ApplyResources(this._checkRefreshGatewayButton, "_checkRefreshGatewayButton");
            this._checkRefreshGatewayButton.Name = "_checkRefreshGatewayButton";
            this._checkRefreshGatewayButton.UseVisualStyleBackColor = true;
            this._checkRefreshGatewayButton.Click += new System.EventHandler(this.TriggerEdgeGatewayRefresh);
            this._checkRefreshGatewayButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this._edgeGatewayAddressEnterKeypress);
            // 
            // _configModeEnabledLabel
            // 
            resources.ApplyResources(this._configModeEnabledLabel, "_configModeEnabledLabel");
            this._configModeEnabledLabel.Name = "_configModeEnabledLabel";
            this._toolTips.SetToolTip(this._configModeEnabledLabel, resources.GetString("_configModeEnabledLabel.ToolTip"));
            // 
            // _edgeServerUrlLabel
            // 
            resources.ApplyResources(this._edgeServerUrlLabel, "_edgeServerUrlLabel");
            this._edgeServerUrlLabel.Name = "_edgeServerUrlLabel";
            // 
            // _targetIdTypeLabel
            // 
            resources.ApplyResources(this._targetIdTypeLabel, "_targetIdTypeLabel");
            this._targetIdTypeLabel.Name = "_targetIdTypeLabel";
            // 
            // _coreNodeName
            // 
            resources.ApplyResources(this._coreNodeName, "_coreNodeName");
            this._coreNodeName.Name = "_coreNodeName";
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.Name = "_versionLabel";
            // 
            // _vendorLabel
            // 
            resources.ApplyResources(this._vendorLabel, "_vendorLabel");
            this._vendorLabel.Name = "_vendorLabel";
            // 
            // _gatewayNameLabel
            // 
            resources.ApplyResources(this._gatewayNameLabel, "_gatewayNameLabel");
            this._gatewayNameLabel.Name = "_gatewayNameLabel";
            // 
            // _edgeCertThumbPrintLabel
            // 
            resources.ApplyResources(this._edgeCertThumbPrintLabel, "_edgeCertThumbPrintLabel");
            this._edgeCertThumbPrintLabel.Name = "_edgeCertThumbPrintLabel";
            // 
            // _edgeCertificateStateLabel
            // 
            resources.ApplyResources(this._edgeCertificateStateLabel, "_edgeCertificateStateLabel");
            this._edgeCertificateStateLabel.Name = "_edgeCertificateStateLabel";
            // 
            // _edgeCommunicationEnabledLabel
            // 
            resources.ApplyResources(this._edgeCommunicationEnabledLabel, "_edgeCommunicationEnabledLabel");
            this._edgeCommunicationEnabledLabel.Name = "_edgeCommunicationEnabledLabel";
            this._toolTips.SetToolTip(this._edgeCommunicationEnabledLabel, resources.GetString("_edgeCommunicationEnabledLabel.ToolTip"));
            // 
            // _ConfigModeFlowLayoutPanel
            // 
            resources.ApplyResources(this._ConfigModeFlowLayoutPanel, "_ConfigModeFlowLayoutPanel");
            this._ConfigModeFlowLayoutPanel.Controls.Add(this._ConfigModeIsEnabledLabel);
            this._ConfigModeFlowLayoutPanel.Controls.Add(this._configModeDisabledCheckHelpLinkLabel);
            this._ConfigModeFlowLayoutPanel.Controls.Add(this._disableConfigModeButton);
            this._ConfigModeFlowLayoutPanel.Name = "_ConfigModeFlowLayoutPanel";
            // 
            // _ConfigModeIsEnabledLabel
            // 
            resources.ApplyResources(this._ConfigModeIsEnabledLabel, "_ConfigModeIsEnabledLabel");
            this._ConfigModeIsEnabledLabel.Name = "_ConfigModeIsEnabledLabel";
            this._toolTips.SetToolTip(this._ConfigModeIsEnabledLabel, resources.GetString("_ConfigModeIsEnabledLabel.ToolTip"));
            // 
            // _configModeDisabledCheckHelpLinkLabel
            // 
            resources.ApplyResources(this._configModeDisabledCheckHelpLinkLabel, "_configModeDisabledCheckHelpLinkLabel");
            this._configModeDisabledCheckHelpLinkLabel.Name = "_configModeDisabledCheckHelpLinkLabel";
            this._configModeDisabledCheckHelpLinkLabel.TabStop = true;
            this._toolTips.SetToolTip(this._configModeDisabledCheckHelpLinkLabel, resources.GetString("_configModeDisabledCheckHelpLinkLabel.ToolTip"));
            this._configModeDisabledCheckHelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._configModeDisabledCheckHelpLinkLabel_LinkClicked);
            // 
            // _disableConfigModeButton
            // 
            resources.ApplyResources(this._disableConfigModeButton, "_disableConfigModeButton");
            this._disableConfigModeButton.Name = "_disableConfigModeButton";
            this._disableConfigModeButton.UseVisualStyleBackColor = true;
            this._disableConfigModeButton.Click += new System.EventHandler(this._disableConfigModeButton_Click);
            // 
            // _edgeCommunicationStatePanel
            // 
            resources.ApplyResources(this._edgeCommunicationStatePanel, "_edgeCommunicationStatePanel");
            this._edgeCommunicationStatePanel.Controls.Add(this._edgeCommunicationIsEnabledLabel);
            this._edgeCommunicationStatePanel.Controls.Add(this._edgeCommunicationIsDisabledLabel);
            this._edgeCommunicationStatePanel.Controls.Add(this._edgeCommunicationNotConfiguredLabel);
            this._edgeCommunicationStatePanel.Name = "_edgeCommunicationStatePanel";
            // 
            // _edgeCommunicationIsEnabledLabel
            // 
            resources.ApplyResources(this._edgeCommunicationIsEnabledLabel, "_edgeCommunicationIsEnabledLabel");
            this._edgeCommunicationIsEnabledLabel.Name = "_edgeCommunicationIsEnabledLabel";
            // 
            // _edgeCommunicationIsDisabledLabel
            // 
            resources.ApplyResources(this._edgeCommunicationIsDisabledLabel, "_edgeCommunicationIsDisabledLabel");
            this._edgeCommunicationIsDisabledLabel.Name = "_edgeCommunicationIsDisabledLabel";
            // 
            // _edgeCommunicationNotConfiguredLabel
            // 
            resources.ApplyResources(this._edgeCommunicationNotConfiguredLabel, "_edgeCommunicationNotConfiguredLabel");
            this._edgeCommunicationNotConfiguredLabel.Name = "_edgeCommunicationNotConfiguredLabel";
            // 
            // _edgeServerUrlTextBox
            // 
            resources.ApplyResources(this._edgeServerUrlTextBox, "_edgeServerUrlTextBox");
            this._edgeServerUrlTextBox.Name = "_edgeServerUrlTextBox";
            this._edgeServerUrlTextBox.ReadOnly = true;
            // 
            // _edgeCertificateStateTextBox
            // 
            resources.ApplyResources(this._edgeCertificateStateTextBox, "_edgeCertificateStateTextBox");
            this._edgeCertificateStateTextBox.Name = "_edgeCertificateStateTextBox";
            this._edgeCertificateStateTextBox.ReadOnly = true;
            // 
            // _edgeGatewayPortNumeric
            // 
            resources.ApplyResources(this._edgeGatewayPortNumeric, "_edgeGatewayPortNumeric");
            this._edgeGatewayPortNumeric.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._edgeGatewayPortNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._edgeGatewayPortNumeric.Name = "_edgeGatewayPortNumeric";
            this._toolTips.SetToolTip(this._edgeGatewayPortNumeric, resources.GetString("_edgeGatewayPortNumeric.ToolTip"));
            this._edgeGatewayPortNumeric.Value = new decimal(new int[] {
            1217,
            0,
            0,
            0});
            this._edgeGatewayPortNumeric.KeyUp += new System.Windows.Forms.KeyEventHandler(this._edgeGatewayAddressEnterKeypress);
            // 
            // _edgeActionsFlowLayoutPanel
            // 
            resources.ApplyResources(this._edgeActionsFlowLayoutPanel, "_edgeActionsFlowLayoutPanel");
            this._edgeGatewayTableLayoutPanel.SetColumnSpan(this._edgeActionsFlowLayoutPanel, 2);
            this._edgeActionsFlowLayoutPanel.Controls.Add(this._disconnectButton);
            this._edgeActionsFlowLayoutPanel.Controls.Add(this._enableButton);
            this._edgeActionsFlowLayoutPanel.Controls.Add(this._disableButton);
            this._edgeActionsFlowLayoutPanel.Name = "_edgeActionsFlowLayoutPanel";
            // 
            // _disconnectButton
            // 
            resources.ApplyResources(this._disconnectButton, "_disconnectButton");
            this._disconnectButton.Name = "_disconnectButton";
            this._toolTips.SetToolTip(this._disconnectButton, resources.GetString("_disconnectButton.ToolTip"));
            this._disconnectButton.UseVisualStyleBackColor = true;
            this._disconnectButton.Click += new System.EventHandler(this._disconnectButton_Click);
            // 
            // _enableButton
            // 
            resources.ApplyResources(this._enableButton, "_enableButton");
            this._enableButton.Name = "_enableButton";
            this._toolTips.SetToolTip(this._enableButton, resources.GetString("_enableButton.ToolTip"));
            this._enableButton.UseVisualStyleBackColor = true;
            this._enableButton.Click += new System.EventHandler(this._enableButton_Click);
            // 
            // _disableButton
            // 
            resources.ApplyResources(this._disableButton, "_disableButton");
            this._disableButton.Name = "_disableButton";
            this._toolTips.SetToolTip(this._disableButton, resources.GetString("_disableButton.ToolTip"));
            this._disableButton.UseVisualStyleBackColor = true;
            this._disableButton.Click += new System.EventHandler(this._disableButton_Click);
            // 
            // _proxyUrlLabel
            // 
            resources.ApplyResources(this._proxyUrlLabel, "_proxyUrlLabel");
            this._proxyUrlLabel.Name = "_proxyUrlLabel";
            // 
            // _proxyUrlTextBox
            // 
            resources.ApplyResources(this._proxyUrlTextBox, "_proxyUrlTextBox");
            this._proxyUrlTextBox.Name = "_proxyUrlTextBox";
            this._proxyUrlTextBox.TextChanged += new System.EventHandler(this._proxyUrlTextBox_TextChanged);
            this._proxyUrlTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._proxyEnterPressed);
            // 
            // _proxyUserLabel
            // 
            resources.ApplyResources(this._proxyUserLabel, "_proxyUserLabel");
            this._proxyUserLabel.Name = "_proxyUserLabel";
            // 
            // _proxyUserTextBox
            // 
            resources.ApplyResources(this._proxyUserTextBox, "_proxyUserTextBox");
            this._proxyUserTextBox.Name = "_proxyUserTextBox";
            this._proxyUserTextBox.TextChanged += new System.EventHandler(this._proxyUserTextBox_TextChanged);
            this._proxyUserTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._proxyEnterPressed);
            // 
            // _proxyPasswordLabel
            // 
            resources.ApplyResources(this._proxyPasswordLabel, "_proxyPasswordLabel");
            this._proxyPasswordLabel.Name = "_proxyPasswordLabel";
            // 
            // _proxyPasswordTextBox
            // 
            resources.ApplyResources(this._proxyPasswordTextBox, "_proxyPasswordTextBox");
            this._proxyPasswordTextBox.Name = "_proxyPasswordTextBox";
            this._proxyPasswordTextBox.UseSystemPasswordChar = true;
            this._proxyPasswordTextBox.TextChanged += new System.EventHandler(this._proxyPasswordTextBox_TextChanged);
            this._proxyPasswordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._proxyEnterPressed);
            // 
            // _proxyActionFlowLayout
            // 
            resources.ApplyResources(this._proxyActionFlowLayout, "_proxyActionFlowLayout");
            this._proxyActionFlowLayout.Controls.Add(this._deleteProxySettingsButton);
            this._proxyActionFlowLayout.Controls.Add(this._saveProxySettingsButton);
            this._proxyActionFlowLayout.Name = "_proxyActionFlowLayout";
            // 
            // _deleteProxySettingsButton
            // 
            resources.ApplyResources(this._deleteProxySettingsButton, "_deleteProxySettingsButton");
            this._deleteProxySettingsButton.Name = "_deleteProxySettingsButton";
            this._deleteProxySettingsButton.UseVisualStyleBackColor = true;
            this._deleteProxySettingsButton.Click += new System.EventHandler(this._deleteProxySettingsButton_Click);
            // 
            // _saveProxySettingsButton
            // 
            resources.ApplyResources(this._saveProxySettingsButton, "_saveProxySettingsButton");
            this._saveProxySettingsButton.Name = "_saveProxySettingsButton";
            this._saveProxySettingsButton.UseVisualStyleBackColor = true;
            this._saveProxySettingsButton.Click += new System.EventHandler(this._saveProxySettingsButton_Click);
            // 
            // _serverGroupBox
            // 
            resources.ApplyResources(this._serverGroupBox, "_serverGroupBox");
            this._serverGroupBox.Controls.Add(this._serverInfoTableLayoutPanel);
            this._serverGroupBox.Name = "_serverGroupBox";
            this._serverGroupBox.TabStop = false;
            // 
            // _serverInfoTableLayoutPanel
            // 
            resources.ApplyResources(this._serverInfoTableLayoutPanel, "_serverInfoTableLayoutPanel");
            this._serverInfoTableLayoutPanel.Controls.Add(this._checkRefreshServerButton, 1, 1);
            this._serverInfoTableLayoutPanel.Controls.Add(this._connectButton, 1, 4);
            this._serverInfoTableLayoutPanel.Controls.Add(this._serverServerUrlLabel, 0, 0);
            this._serverInfoTableLayoutPanel.Controls.Add(this._serverUrlComboBox, 1, 0);
            this._serverInfoTableLayoutPanel.Controls.Add(this._knownGatewaysLabel, 0, 5);
            this._serverInfoTableLayoutPanel.Controls.Add(this._knownGatewaysListBox, 1, 5);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerName, 0, 2);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerDescription, 0, 3);
            this._serverInfoTableLayoutPanel.Controls.Add(this._secondaryCertOnServerLabel, 0, 12);
            this._serverInfoTableLayoutPanel.Controls.Add(this._primaryCertOnServerLabel, 0, 11);
            this._serverInfoTableLayoutPanel.Controls.Add(this._showEdgeGatewayOnServerLinkLabel, 1, 8);
            this._serverInfoTableLayoutPanel.Controls.Add(this._networkScanOnServerLinkLabel, 1, 9);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerNameTextBox, 1, 2);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerDescriptionTextBox, 1, 3);
            this._serverInfoTableLayoutPanel.Controls.Add(this._primaryCertOnServerTextBox, 1, 11);
            this._serverInfoTableLayoutPanel.Controls.Add(this._secondaryCertOnServerTextBox, 1, 12);
            this._serverInfoTableLayoutPanel.Controls.Add(this._certStateLabel, 0, 7);
            this._serverInfoTableLayoutPanel.Controls.Add(this._certStateTextBox, 1, 7);
            this._serverInfoTableLayoutPanel.Controls.Add(this._serverActionsFlowLayoutPanel, 1, 10);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerTextBox, 1, 6);
            this._serverInfoTableLayoutPanel.Controls.Add(this._gatewayOnServerLabel, 0, 6);
            this._serverInfoTableLayoutPanel.Name = "_serverInfoTableLayoutPanel";
            // 
            // _checkRefreshServerButton
            // 
            resources.ApplyResources(this._checkRefreshServerButton, "_checkRefreshServerButton");
            this._checkRefreshServerButton.Name = "_checkRefreshServerButton";
            this._checkRefreshServerButton.UseVisualStyleBackColor = true;
            this._checkRefreshServerButton.Click += new System.EventHandler(this.TriggerServerRefresh);
            // 
            // _connectButton
            // 
            resources.ApplyResources(this._connectButton, "_connectButton");
            this._connectButton.Name = "_connectButton";
            this._toolTips.SetToolTip(this._connectButton, resources.GetString("_connectButton.ToolTip"));
            this._connectButton.UseVisualStyleBackColor = true;
            this._connectButton.Click += new System.EventHandler(this._connectButton_Click);
            // 
            // _serverServerUrlLabel
            // 
            resources.ApplyResources(this._serverServerUrlLabel, "_serverServerUrlLabel");
            this._serverServerUrlLabel.Name = "_serverServerUrlLabel";
            // 
            // _serverUrlComboBox
            // 
            this._serverUrlComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this._serverUrlComboBox, "_serverUrlComboBox");
            this._serverUrlComboBox.FormattingEnabled = true;
            this._Errors.SetIconPadding(this._serverUrlComboBox, ((int)(resources.GetObject("_serverUrlComboBox.IconPadding"))));
            this._serverUrlComboBox.Name = "_serverUrlComboBox";
            this._serverUrlComboBox.SelectedIndexChanged += new System.EventHandler(this._serverUrlComboBox_SelectedIndexChanged);
            this._serverUrlComboBox.TextChanged += new System.EventHandler(this._serverUrlComboBox_TextUpdate);
            this._serverUrlComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this._serverUrlComboBox_KeyDown);
            // 
            // _knownGatewaysLabel
            // 
            resources.ApplyResources(this._knownGatewaysLabel, "_knownGatewaysLabel");
            this._knownGatewaysLabel.Name = "_knownGatewaysLabel";
            // 
            // _knownGatewaysListBox
            // 
            this._knownGatewaysListBox.DisplayMember = "ReprString";
            resources.ApplyResources(this._knownGatewaysListBox, "_knownGatewaysListBox");
            this._knownGatewaysListBox.FormattingEnabled = true;
            this._knownGatewaysListBox.Name = "_knownGatewaysListBox";
            this._knownGatewaysListBox.Sorted = true;
            this._knownGatewaysListBox.SelectedIndexChanged += new System.EventHandler(this._knownGatewaysListBox_SelectedIndexChanged);
            // 
            // _gatewayOnServerName
            // 
            resources.ApplyResources(this._gatewayOnServerName, "_gatewayOnServerName");
            this._gatewayOnServerName.Name = "_gatewayOnServerName";
            // 
            // _gatewayOnServerDescription
            // 
            resources.ApplyResources(this._gatewayOnServerDescription, "_gatewayOnServerDescription");
            this._gatewayOnServerDescription.Name = "_gatewayOnServerDescription";
            // 
            // _secondaryCertOnServerLabel
            // 
            resources.ApplyResources(this._secondaryCertOnServerLabel, "_secondaryCertOnServerLabel");
            this._secondaryCertOnServerLabel.Name = "_secondaryCertOnServerLabel";
            // 
            // _primaryCertOnServerLabel
            // 
            resources.ApplyResources(this._primaryCertOnServerLabel, "_primaryCertOnServerLabel");
            this._primaryCertOnServerLabel.Name = "_primaryCertOnServerLabel";
            // 
            // _showEdgeGatewayOnServerLinkLabel
            // 
            resources.ApplyResources(this._showEdgeGatewayOnServerLinkLabel, "_showEdgeGatewayOnServerLinkLabel");
            this._showEdgeGatewayOnServerLinkLabel.Name = "_showEdgeGatewayOnServerLinkLabel";
            this._showEdgeGatewayOnServerLinkLabel.TabStop = true;
            this._showEdgeGatewayOnServerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._showEdgeGatewayOnServerLinkLabel_LinkClicked);
            // 
            // _networkScanOnServerLinkLabel
            // 
            resources.ApplyResources(this._networkScanOnServerLinkLabel, "_networkScanOnServerLinkLabel");
            this._networkScanOnServerLinkLabel.Name = "_networkScanOnServerLinkLabel";
            this._networkScanOnServerLinkLabel.TabStop = true;
            this._networkScanOnServerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._networkScanOnServerLinkLabel_LinkClicked);
            // 
            // _gatewayOnServerNameTextBox
            // 
            resources.ApplyResources(this._gatewayOnServerNameTextBox, "_gatewayOnServerNameTextBox");
            this._gatewayOnServerNameTextBox.Name = "_gatewayOnServerNameTextBox";
            this._gatewayOnServerNameTextBox.TextChanged += new System.EventHandler(this._gatewayOnServerNameTextBox_TextChanged);
            // 
            // _gatewayOnServerDescriptionTextBox
            // 
            resources.ApplyResources(this._gatewayOnServerDescriptionTextBox, "_gatewayOnServerDescriptionTextBox");
            this._gatewayOnServerDescriptionTextBox.Name = "_gatewayOnServerDescriptionTextBox";
            // 
            // _primaryCertOnServerTextBox
            // 
            resources.ApplyResources(this._primaryCertOnServerTextBox, "_primaryCertOnServerTextBox");
            this._primaryCertOnServerTextBox.Name = "_primaryCertOnServerTextBox";
            this._primaryCertOnServerTextBox.ReadOnly = true;
            // 
            // _secondaryCertOnServerTextBox
            // 
            resources.ApplyResources(this._secondaryCertOnServerTextBox, "_secondaryCertOnServerTextBox");
            this._secondaryCertOnServerTextBox.Name = "_secondaryCertOnServerTextBox";
            this._secondaryCertOnServerTextBox.ReadOnly = true;
            // 
            // _certStateLabel
            // 
            resources.ApplyResources(this._certStateLabel, "_certStateLabel");
            this._certStateLabel.Name = "_certStateLabel";
            // 
            // _certStateTextBox
            // 
            resources.ApplyResources(this._certStateTextBox, "_certStateTextBox");
            this._certStateTextBox.Name = "_certStateTextBox";
            this._certStateTextBox.ReadOnly = true;
            // 
            // _serverActionsFlowLayoutPanel
            // 
            resources.ApplyResources(this._serverActionsFlowLayoutPanel, "_serverActionsFlowLayoutPanel");
            this._serverActionsFlowLayoutPanel.Controls.Add(this._repairButton);
            this._serverActionsFlowLayoutPanel.Controls.Add(this._renewCertButton);
            this._serverActionsFlowLayoutPanel.Controls.Add(this._replaceButton);
            this._serverActionsFlowLayoutPanel.Name = "_serverActionsFlowLayoutPanel";
            // 
            // _repairButton
            // 
            resources.ApplyResources(this._repairButton, "_repairButton");
            this._repairButton.Name = "_repairButton";
            this._repairButton.UseVisualStyleBackColor = true;
            this._repairButton.Click += new System.EventHandler(this._repairButton_Click);
            // 
            // _renewCertButton
            // 
            resources.ApplyResources(this._renewCertButton, "_renewCertButton");
            this._renewCertButton.Name = "_renewCertButton";
            this._toolTips.SetToolTip(this._renewCertButton, resources.GetString("_renewCertButton.ToolTip"));
            this._renewCertButton.UseVisualStyleBackColor = true;
            this._renewCertButton.Click += new System.EventHandler(this._renewCertButton_Click);
            // 
            // _replaceButton
            // 
            resources.ApplyResources(this._replaceButton, "_replaceButton");
            this._replaceButton.Name = "_replaceButton";
            this._toolTips.SetToolTip(this._replaceButton, resources.GetString("_replaceButton.ToolTip"));
            this._replaceButton.UseVisualStyleBackColor = true;
            this._replaceButton.Click += new System.EventHandler(this._replaceButton_Click);
            // 
            // _gatewayOnServerTextBox
            // 
            resources.ApplyResources(this._gatewayOnServerTextBox, "_gatewayOnServerTextBox");
            this._gatewayOnServerTextBox.Name = "_gatewayOnServerTextBox";
            this._gatewayOnServerTextBox.ReadOnly = true;
            // 
            // _gatewayOnServerLabel
            // 
            resources.ApplyResources(this._gatewayOnServerLabel, "_gatewayOnServerLabel");
            this._gatewayOnServerLabel.Name = "_gatewayOnServerLabel";
            // 
            // _Errors
            // 
            this._Errors.ContainerControl = this;
            // 
            // _checkBoxFlowLayoutPanel
            // 
            resources.ApplyResources(this._checkBoxFlowLayoutPanel, "_checkBoxFlowLayoutPanel");
            this._checkBoxFlowLayoutPanel.Controls.Add(this._showDetailsCheckbox);
            this._checkBoxFlowLayoutPanel.Name = "_checkBoxFlowLayoutPanel";
            // 
            // _showDetailsCheckbox
            // 
            resources.ApplyResources(this._showDetailsCheckbox, "_showDetailsCheckbox");
            this._showDetailsCheckbox.Name = "_showDetailsCheckbox";
            this._showDetailsCheckbox.UseVisualStyleBackColor = true;
            this._showDetailsCheckbox.CheckedChanged += new System.EventHandler(this._showDetailsCheckbox_CheckedChanged);
            // 
            // ConfigureEdgeGatewayControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._checkBoxFlowLayoutPanel);
            this.Name = "ConfigureEdgeGatewayControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._edgeGroupBox.ResumeLayout(false);
            this._edgeGroupBox.PerformLayout();
            this._edgeGatewayTableLayoutPanel.ResumeLayout(false);
            this._edgeGatewayTableLayoutPanel.PerformLayout();
            this._ConfigModeFlowLayoutPanel.ResumeLayout(false);
            this._ConfigModeFlowLayoutPanel.PerformLayout();
            this._edgeCommunicationStatePanel.ResumeLayout(false);
            this._edgeCommunicationStatePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._edgeGatewayPortNumeric)).EndInit();
            this._edgeActionsFlowLayoutPanel.ResumeLayout(false);
            this._edgeActionsFlowLayoutPanel.PerformLayout();
            this._proxyActionFlowLayout.ResumeLayout(false);
            this._proxyActionFlowLayout.PerformLayout();
            this._serverGroupBox.ResumeLayout(false);
            this._serverGroupBox.PerformLayout();
            this._serverInfoTableLayoutPanel.ResumeLayout(false);
            this._serverInfoTableLayoutPanel.PerformLayout();
            this._serverActionsFlowLayoutPanel.ResumeLayout(false);
            this._serverActionsFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._Errors)).EndInit();
            this._checkBoxFlowLayoutPanel.ResumeLayout(false);
            this._checkBoxFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
