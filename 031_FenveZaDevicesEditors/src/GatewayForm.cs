/*
 * A dialog that adds a new gateway or edits an existing one, setting its name, its driver and that
 * driver's settings. Initialize must be called before the form loads, because OnLoad throws if no
 * network model was given. On load the form restores its saved size, lists every gateway driver
 * and preselects a name and driver. Choosing a driver rebuilds the settings panel around that
 * driver's config editor, and each change checks the input again. OK creates or changes the
 * gateway through the NetworkModel and keeps the resulting node in GatewayNetworkNode.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.Devices.Editors.Properties;
using FenveZa.Devices.Editors.Models;

namespace FenveZa.Devices.Editors
{
  using _3S.ElreVia.Core.OnlineHelp;

  [AssociatedOnlineHelpTopic("elrevia.chm::/add_gateway.htm")]
  public class GatewayForm : Form
  {
    // Required designer variable.
    private System.ComponentModel.Container components = null;

    private System.Windows.Forms.Label _nameLabel;
    private System.Windows.Forms.TextBox _nameTextBox;
    private System.Windows.Forms.Label _driverLabel;
    private System.Windows.Forms.ComboBox _driverComboBox;
    private System.Windows.Forms.Panel _settingsPanel;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.ErrorProvider _errorProvider;
    private System.Windows.Forms.Label _noteLabel;

    public GatewayForm()
    {
      this.InitializeComponent();

      _errorProvider.SetIconAlignment(_nameTextBox, ErrorIconAlignment.MiddleLeft);
      _errorProvider.SetIconAlignment(_driverComboBox, ErrorIconAlignment.MiddleLeft);
    }

    /// <summary>
    /// Stays null until Initialize runs; OnLoad treats null as "not initialized".
    /// </summary>
    private NetworkModel _networkModel;
    /// <summary>
    /// Null means the form adds a gateway; otherwise it edits this node. After OK it holds the node
    /// returned by AddGateway or ChangeGateway.
    /// </summary>
    private GatewayNetworkNode _gatewayNetworkNode;

    /// <summary>
    /// gatewayNetworkNode may be null, which puts the form in add mode; only networkModel is
    /// required.
    /// </summary>
    public void Initialize(NetworkModel networkModel, GatewayNetworkNode gatewayNetworkNode)
    {
      if (networkModel == null)
      {
        throw new ArgumentNullException("networkModel");
      }

      _networkModel = networkModel;
      _gatewayNetworkNode = gatewayNetworkNode;
    }

    public GatewayNetworkNode GatewayNetworkNode
    {
      get { return _gatewayNetworkNode; }
    }

    #region Implementation of IDisposable

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Event Handlers

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (_networkModel == null)
      {
        throw new ApplicationException("This form has not been initialized yet.");
      }

      try
      {
        Cursor = Cursors.WaitCursor;

        // restore form size
        Size uiSize = OptionsHelper.GatewaySize;
        // Size.Empty means no size was saved, so the designer size is kept.
        if (uiSize != Size.Empty)
        {
          Size = uiSize;
          CenterToParent();
        }

        // The combo box must be filled first, because SelectNameAndDriver searches its items for
        // the current driver.
        RefillDriverComboBox();
        SelectNameAndDriver();
      }
      catch (Exception ex)
      {
        SystemInstances.Engine.MessageService.Error(ex.Message);
      }
      finally
      {
        // This runs even when loading failed, so the OK button reflects whatever state the
        // controls were left in.
        UpdateControlStates();
        Cursor = Cursors.Default;
      }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // save current form size
      OptionsHelper.GatewaySize = Size;

      base.OnClosing(e);
    }

    #endregion

    /// <summary>
    /// Each driver is wrapped with Params still null. The parameters are created on first selection
    /// or cloned from the edited gateway.
    /// </summary>
    private void RefillDriverComboBox()
    {
      try
      {
        _driverComboBox.BeginUpdate();
        _driverComboBox.Items.Clear();

        // all drivers
        foreach (IGatewayDriver driver in SystemInstances.OnlineMgr.GetGatewayDrivers())
        {
          GatewayDriverItem gatewayDriverItem = new GatewayDriverItem(driver);
          _driverComboBox.Items.Add(gatewayDriverItem);
        }
      }
      finally
      {
        _driverComboBox.EndUpdate();
      }
    }

    /// <summary>
    /// Preselect the name and driver.
    /// </summary>
    private void SelectNameAndDriver()
    {
      // preselect the next free name (like Gateway-1)
      // and the first driver
      if (_gatewayNetworkNode == null)
      {
        // i counts from 1, and isUnique stays true while the candidate name is taken. For example,
        // if "Gateway-1" is a tree node and "Gateway-2" is an existing gateway, the loop ends with
        // "Gateway-3".
        int i = 0;
        string newName = string.Empty;
        bool isUnique = true;

        IGateway[] gateways = SystemInstances.OnlineMgr.GetGateways();

        while (isUnique)
        {
          ++i;
          newName = string.Format("Gateway-{0}", i);

          // check devices too, because the newName will also
          // be used as a name for the device tree (gateway node)
          // and of course the gateway itself (driver instance)
          if (_networkModel.FindGatewayByName(newName) == null)
          {
            isUnique = false;

            foreach (IGateway gateway in gateways)
            {
              // must be exactly equal (case-sensitive)!
              if (gateway.Name == newName)
              {
                isUnique = true;
                break;
              }
            }
          }
        }

        _nameTextBox.Text = newName;

        if (_driverComboBox.Items.Count > 0)
        {
          // Changing the selection from none to the first item raises SelectedIndexChanged, which
          // creates the parameters and the editor.
          _driverComboBox.SelectedIndex = 0;
        }
      }
      // preselect the name and driver
      // of an existing gateway
      else
      {
        _nameTextBox.Text = _gatewayNetworkNode.Name;

        foreach (GatewayDriverItem currItem in _driverComboBox.Items)
        {
          // Params is set before SelectedItem so that the change handler finds it filled and does
          // not create fresh parameters. The editor works on the object returned by Clone. If no
          // driver matches, nothing is selected and validation reports that no driver is chosen.
          if (currItem.Driver.DriverGuid == _gatewayNetworkNode.Gateway.DriverGuid)
          {
            currItem.Params = (IGatewayParams)((ICloneable)_gatewayNetworkNode.Gateway.DriverParameters).Clone();
            _driverComboBox.SelectedItem = currItem;
            break;
          }
        }
      }
    }

    private void UpdateControlStates()
    {
      bool okEnabled = true;

      // Old messages are cleared first so that only the problems found in this pass are shown.
      _errorProvider.SetError(_nameTextBox, string.Empty);
      _errorProvider.SetError(_driverComboBox, string.Empty);

      // check name
      string name = _nameTextBox.Text.Trim();
      if (name.Length == 0)
      {
        _errorProvider.SetError(_nameTextBox, Resources.EmptyGatewayName);
        okEnabled = false;
      }

      // dots and colons within name are not allowed
      if ((name.IndexOf('.') >= 0) || (name.IndexOf(':') >= 0))
      {
        // ErrorProvider keeps one message per control, so a later failing check replaces this
        // message for the name box.
        _errorProvider.SetError(_nameTextBox, Resources.GatewayNameMustNotContainDotsAndColons);
        okEnabled = false;
      }

      // check for uniqueness
      NetworkNode gatewayWithSameName = _networkModel.FindGatewayByName(name);
      // The gateway being edited may keep its own name.
      if ((gatewayWithSameName != null) && (gatewayWithSameName != _gatewayNetworkNode))
      {
        _errorProvider.SetError(_nameTextBox, Resources.GatewayAlreadyExists);
        okEnabled = false;
      }

      // check selected driver
      GatewayDriverItem decItem = _driverComboBox.SelectedItem as GatewayDriverItem;
      // Params is still null until a driver selection has created or cloned it.
      if ((decItem == null) || (decItem.Driver == null) || (decItem.Params == null))
      {
        _errorProvider.SetError(_driverComboBox, Resources.NoSelectedGatewayDriver);
        okEnabled = false;
      }

      _okButton.Enabled = okEnabled;
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayForm));
      this._nameLabel = new System.Windows.Forms.Label();
      this._nameTextBox = new System.Windows.Forms.TextBox();
      this._driverLabel = new System.Windows.Forms.Label();
      this._driverComboBox = new System.Windows.Forms.ComboBox();
      this._settingsPanel = new System.Windows.Forms.Panel();
      this._okButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._noteLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _nameLabel
      // 
      resources.ApplyResources(this._nameLabel, "_nameLabel");
      this._nameLabel.Name = "_nameLabel";
      // 
      // _nameTextBox
      // 
      resources.ApplyResources(this._nameTextBox, "_nameTextBox");
      this._nameTextBox.Name = "_nameTextBox";
      this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
      // 
      // _driverLabel
      // 
      resources.ApplyResources(this._driverLabel, "_driverLabel");
      this._driverLabel.Name = "_driverLabel";
      // 
      // _driverComboBox
      // 
      resources.ApplyResources(this._driverComboBox, "_driverComboBox");
      this._driverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._driverComboBox.Name = "_driverComboBox";
      this._driverComboBox.SelectedIndexChanged += new System.EventHandler(this._driverComboBox_SelectedIndexChanged);
      // 
      // _settingsPanel
      // 
      resources.ApplyResources(this._settingsPanel, "_settingsPanel");
      this._settingsPanel.Name = "_settingsPanel";
      // 
      // _okButton
      // 
      resources.ApplyResources(this._okButton, "_okButton");
      this._okButton.Name = "_okButton";
      this._okButton.Click += new System.EventHandler(this._okButton_Click);
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Name = "_cancelButton";
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      resources.ApplyResources(this._errorProvider, "_errorProvider");
      // 
      // _noteLabel
      // 
      resources.ApplyResources(this._noteLabel, "_noteLabel");
      this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
      this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._noteLabel.ForeColor = System.Drawing.Color.Blue;
      this._noteLabel.Name = "_noteLabel";
      // 
      // GatewayForm
      // 
      this.AcceptButton = this._okButton;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this._cancelButton;
      this.Controls.Add(this._noteLabel);
      this.Controls.Add(this._settingsPanel);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._driverComboBox);
      this.Controls.Add(this._driverLabel);
      this.Controls.Add(this._nameTextBox);
      this.Controls.Add(this._nameLabel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GatewayForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Every edit of the name validates all inputs again.
    /// </summary>
    private void _nameTextBox_TextChanged(object sender, EventArgs e)
    {
      UpdateControlStates();
    }

    private void _driverComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // get current selection
      GatewayDriverItem gatewayDriverItem = _driverComboBox.SelectedItem as GatewayDriverItem;

      // clear panel
      _settingsPanel.Controls.Clear();
      // The default note is shown first and replaced only when the gateway being edited uses the
      // ELREVIA gateway driver. The check looks at the saved gateway, not at the driver now
      // selected.
      _noteLabel.Text = Resources.Info_GWDriver_NoInfo;
      if ((_gatewayNetworkNode != null) && (_gatewayNetworkNode.Gateway != null) &&
          (_gatewayNetworkNode.Gateway.DriverGuid == ObjectGuids.Elrevia.GatewayDriver))
      {
        _noteLabel.Text = string.Format(Resources.Info_GWDriver_TCP_IpAddress, "IP-Address", "localhost");
      }

      if (gatewayDriverItem != null)
      {
        // get current driver and parameters
        IGatewayDriver gatewayDriver = gatewayDriverItem.Driver;
        IGatewayParams gatewayParams = gatewayDriverItem.Params;

        // Parameters are created only the first time a driver is chosen. Choosing it again reuses
        // the same object, so earlier settings stay while the dialog is open.
        if (gatewayParams == null)
        {
          // create new gateway parameters
          gatewayParams = gatewayDriver.CreateParams();
          gatewayDriverItem.Params = gatewayParams;
        }

        // get the gateway config editor factory of the selected driver
        IGatewayConfigEditorFactory gatewayConfigEditorFactory = SystemInstances.OnlineMgr.GetGatewayConfigEditorFactory(gatewayDriver.DriverGuid);

        // create new editor
        IGatewayConfigEditor gatewayConfigEditor = null;
        // Either the factory or the editor it creates may be null; both cases fall back to
        // DefaultConfigEditor, which also receives the note label.
        if (gatewayConfigEditorFactory != null)
        {
          gatewayConfigEditor = gatewayConfigEditorFactory.CreateEditor();
        }

        // if no editor specified create default editor
        if (gatewayConfigEditor == null)
        {
          DefaultConfigEditor defaultConfigEditor = new DefaultConfigEditor();
          defaultConfigEditor.Initialize(gatewayDriver, _noteLabel);
          gatewayConfigEditor = defaultConfigEditor;
        }

        // The editor and the driver item share this parameter object, so the values edited in the
        // panel are the ones OK passes on.
        gatewayConfigEditor.Params = gatewayParams;

        _settingsPanel.Controls.Add(gatewayConfigEditor.Control);
        gatewayConfigEditor.Control.Dock = DockStyle.Fill;
      }

      // Validation runs again because Params may have just been created.
      UpdateControlStates();
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      GatewayDriverItem decItem = _driverComboBox.SelectedItem as GatewayDriverItem;
      // Create a new gateway
      if (_gatewayNetworkNode == null)
      {
        try
        {
          // With no driver selected, nothing is created.
          if (decItem != null)
          {
            _gatewayNetworkNode = _networkModel.AddGateway(_nameTextBox.Text.Trim(), decItem.Driver.DriverGuid, decItem.Params);
          }
        }
        catch (ArgumentException ex)
        {
          // Only ArgumentException from AddGateway is caught; the form still closes with OK below.
          SystemInstances.Engine.Frame.MessageService.Error(ex.Message);
        }
      }
      // Change an existing gateway
      else
      {
        if (decItem != null)
        {
          // The node returned by ChangeGateway replaces the stored one.
          _gatewayNetworkNode = _networkModel.ChangeGateway(_gatewayNetworkNode, _nameTextBox.Text.Trim(), decItem.Driver.DriverGuid, decItem.Params);
        }
      }

      // The OK button has no designer DialogResult, so it is set here before closing.
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
