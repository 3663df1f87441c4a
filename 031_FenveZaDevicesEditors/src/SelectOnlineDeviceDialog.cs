/*
 * Shows a modal tree of gateways and the devices found behind them, lets the user scan a gateway,
 * and on OK records the chosen device's gateway name, address, target description and
 * identification for callers to read through the GetSelected properties. The tree is backed by a
 * NetworkModel, and every selection change, the load and each scan completion run
 * UpdateControlStates to set the buttons. A scan starts with the gateway's BeginNetworkScan;
 * DeviceCallback adds each device found and ScanComplete ends the scan, with model and control
 * updates moved onto the UI thread. Scanning from a device row first test-connects to that device.
 */
namespace FenveZa.Devices.Editors
{
	using _3S.ElreVia.Controls.Controls;
	using _3S.ElreVia.Core.Commands;
	using _3S.ElreVia.Core.Device;
	using _3S.ElreVia.Core.Online;
	using _3S.ElreVia.Core; // SystemInstances is a class of this namespace
	using FenveZa.Devices.Editors.Exceptions;
	using FenveZa.Devices.Editors.Models;
	using FenveZa.Devices.Editors.Properties;
	using FenveZa.MachineControlStudio.Common.Guids;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	

	/// <summary>
	/// SelectOnlineDeviceDialog
	/// </summary>
	public class SelectOnlineDeviceDialog : Form
	{
		/// <summary>
		/// Field _networkModel
		/// </summary>
		private NetworkModel _networkModel;

		/// <summary>
		/// Field _address
		/// </summary>
		private IDeviceAddress _address;

		/// <summary>
		/// Field _stGateway
		/// </summary>
		private string _stGateway;

		/// <summary>
		/// Field _targetDesc
		/// </summary>
		private ITargetDescription2 _targetDesc;

		/// <summary>
		/// Field _deviceIdent
		/// </summary>
		private IDeviceIdentification _deviceIdent;

		/// <summary>
		/// Field components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Field _cancelButton
		/// </summary>
		private Button _cancelButton;

		/// <summary>
		/// Field _okButton
		/// </summary>
		private Button _okButton;

		/// <summary>
		/// Field _networkImageList
		/// </summary>
		private ImageList _networkImageList;

		/// <summary>
		/// Field groupBox1
		/// </summary>
		private GroupBox groupBox1;

		/// <summary>
		/// Field _networkPathTreeTableView
		/// </summary>
		private TreeTableView _networkPathTreeTableView;

		/// <summary>
		/// Field _editGatewayButton
		/// </summary>
		private Button _editGatewayButton;

		/// <summary>
		/// Field _scanNetworkButton
		/// </summary>
		private Button _scanNetworkButton;

		/// <summary>
		/// Initializes a new instance of the SelectOnlineDeviceDialog class.
		/// </summary>
		public SelectOnlineDeviceDialog()
		{
			// Must run first: it creates the image list and tree view that the following lines
			// use.
			InitializeComponent();

			// The model gets the image list that InitializeComponent filled with the node icons.
			this._networkModel = new NetworkModel(null, this._networkImageList, -1L, -1L);
            // Model assignment and the first rebuild are bracketed by BeginUpdate and EndUpdate.
            this._networkPathTreeTableView.BeginUpdate();

            this._networkPathTreeTableView.Model = this._networkModel;

			//We first need to rebuild the model so we have a rootnode on the treeview
            this._networkModel.Rebuild(false);

			this._networkPathTreeTableView.EndUpdate();

			// select the first
			if(this._networkPathTreeTableView.GetNodeCount(true) > 0)
			{
                // Row 0 is the top row, so it starts selected; OnLoad then sets the buttons for
                // it.
                this._networkPathTreeTableView.GetNodeAtRow(0).Selected = true;
			}

			// Added after the first row is selected; together with the handler wired in
			// InitializeComponent, a later selection change runs UpdateControlStates through each.
			this._networkPathTreeTableView.SelectionChanged += this.OnTreeTableViewSelectionChanged;
		}

		/// <summary>
		/// Gets node
		/// </summary>
		private NetworkNode SelectedNetworkNode
		{
			get 
			{
                // MultiSelect is off, so at most one view node is selected; it is mapped back to
                // its model node, and null means nothing is selected.
                if(this._networkPathTreeTableView.SelectedNodes.Count > 0)
				{
                    return (NetworkNode)this._networkPathTreeTableView.GetModelNode(this._networkPathTreeTableView.SelectedNodes[0]);
				}

				return null;
			}
			set 
			{
				// Null is ignored and keeps the current selection; the node is scrolled into view
				// before it is selected.
				if (value != null)
				{
                    TreeTableViewNode node = this._networkPathTreeTableView.GetViewNode(value);

					node.EnsureVisible(0);
					node.Selected = true;
				}
			}
		}

		/// <summary>
		/// Gets selected gateway name
		/// </summary>
		public string GetSelectedGateway
		{
			// This and the three properties below are set only in OnOkButtonClick, when a gateway
			// node is found for the selected device; otherwise they stay null.
			get { return this._stGateway; }
		}

		/// <summary>
		/// Gets the selected device address object
		/// </summary>
		public IDeviceAddress GetSelectedDeviceAddress
		{
			get { return this._address; }
		}

		/// <summary>
		/// Gets the selected device identifcation
		/// </summary>
		public IDeviceIdentification GetSelectedDeviceIdent
		{
			get { return this._deviceIdent; }
		}

		/// <summary>
		/// Gets the selected target description
		/// </summary>
		public ITargetDescription2 GetSelectedTargetDesc
		{
			get { return this._targetDesc; }
		}

		/// <summary>
		/// Overridden OnLoad
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Sets the button states for the row the constructor selected.
			this.UpdateControlStates();
		}

		/// <summary>
		/// ScanNetworkButtonClick event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnScanNetworkButtonClick(object sender, EventArgs e)
		{
			this.TriggerNetworkScan();
		}

		/// <summary>
		/// TreeTableViewSelectionChanged event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnTreeTableViewSelectionChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		/// <summary>
		/// NetworkPathTreeTableViewSelectionChanged event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnNetworkPathTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}

		/// <summary>
		/// OkButtonClick event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// UpdateControlStates enables OK only for a non-dummy device row, so this cast is
			// expected to succeed.
			DeviceNetworkNode node = this.SelectedNetworkNode as DeviceNetworkNode;
			GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);

			// A device without a description cannot supply identification, so the click throws
			// rather than store a partial selection.
			if (node != null && node.DeviceDescription == null)
			{
				throw new InvalidOnlineConfigException(Resources.ErrorMissingDeviceDescriptionInfo);
			}

			// When no gateway is found nothing is stored, and callers reading the results get
			// null.
			if (gwNode != null)
			{
				this._stGateway = gwNode.Name;
				this._address = node.DeviceAddress;
				this._targetDesc = node.DeviceDescription;
				this._deviceIdent = new DeviceIdentification(node.DeviceDescription.Ident.Type, node.DeviceDescription.Ident.Id, node.DeviceDescription.Ident.Version);
			}
		}

		/// <summary>
		/// NetworkPathTreeTableViewKeyUp event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnNetworkPathTreeTableViewKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.DeleteSelectedDevice();
			}
		}

		/// <summary>
		/// NetworkPathTreeTableViewDoubleClick event handler
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void OnNetworkPathTreeTableViewDoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				int nColumnIndex;
				TreeTableViewNode focusedNode = this._networkPathTreeTableView.GetFocusedNode(out nColumnIndex);

				// Only a double-click on a gateway row starts a scan; any exception from the focus
				// lookup or the scan is swallowed.
				if (focusedNode != null && this._networkPathTreeTableView.GetModelNode(focusedNode) is GatewayNetworkNode)
				{
					this.TriggerNetworkScan();
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// Trigger network scan
		/// </summary>		
		private void TriggerNetworkScan()
		{
			GatewayNetworkNode gwNode = null;
			NetworkNode networkNode = this.SelectedNetworkNode;

			// A gateway row is scanned directly, without a connection test.
			if (networkNode is GatewayNetworkNode)
			{
				gwNode = (GatewayNetworkNode)networkNode;
			}
			else
			{
				// Climbs from the selected device through parent devices until a parent is a
				// gateway; each parent on the way is cast to DeviceNetworkNode, so any other type
				// throws.
				while (gwNode == null)
				{
					if (typeof(GatewayNetworkNode).IsAssignableFrom(networkNode.Parent.GetType()))
					{
						gwNode = (GatewayNetworkNode)networkNode.Parent;
					}
					else
					{
						networkNode = (DeviceNetworkNode)networkNode.Parent;
					}
				}

				// The selected device is test-connected first; if that fails, no scan starts.
				if (!this.ConnectToCheckDevice(gwNode, (DeviceNetworkNode)this.SelectedNetworkNode))
				{
					return;
				}
			}

			try
			{
				// A gateway that is already scanning is left alone, so no second scan overlaps it.
				if (!gwNode.NetworkScanInProgress)
				{
					this._networkModel.ClearGatewayCache(gwNode);
					this._networkPathTreeTableView.GetViewNode(gwNode).Selected = true;
					// DeviceCallback is called for each device found and ScanComplete when the
					// scan ends; gwNode is passed as the async state that ScanComplete reads back.
					IAsyncResult res = gwNode.BeginNetworkScan(this.DeviceCallback, this.ScanComplete, gwNode);
					// A scan that finished at once is ended here; otherwise the gateway row is
					// reported to the tree as changed and ScanComplete ends the scan later.
					if (res.CompletedSynchronously)
					{
						gwNode.EndNetworkScan(res);
					}
					else
					{
						this._networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					}

					// Disables Scan while this gateway's scan is in progress.
					this.UpdateControlStates();
				}
			}
			catch(Exception ex)
			{
				// Any failure to start the scan is shown with the full exception text.
				SystemInstances.Engine.MessageService.Error(ex.ToString());
			}
		}

		private bool ConnectToCheckDevice(GatewayNetworkNode gwNode, DeviceNetworkNode node)
		{
			bool success = true;
			// The online device is built from the gateway name and the device address and cast to
			// IOnlineDevice5 for GetDeviceAddressInUse.
			IOnlineDevice5 device = (IOnlineDevice5)SystemInstances.OnlineMgr.CreateOnlineDevice(gwNode.Name, node.DeviceAddress);

			// An address that fails the check returns false without a message.
			if (!DeviceAddressHandler.CheckIfValidAddressForConnection(device.GetDeviceAddressInUse()))
			{
				return false;
			}

			try
			{
				// While Connect blocks, the wait cursor shows and Cancel is disabled; the finally
				// block restores both, whether the connection works or not.
				this.Cursor = Cursors.WaitCursor;
				this._cancelButton.Enabled = false;
				// A successful connection is closed again at once; only reaching the device
				// matters.
				device.Connect();
				if (device.IsConnected)
				{
					device.Disconnect();
				}
			}
			catch
			{
				// Any exception during the test is shown as a communication error and makes the
				// method return false.
				SystemInstances.Engine.MessageService.Error(Resources.CommunicationError);
				success = false;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				this._cancelButton.Enabled = true;
			}

			return success;
		}

		/// <summary>
		/// Updates control states
		/// </summary>
		private void UpdateControlStates()
		{
			NetworkNode node = this.SelectedNetworkNode;
			// Edit is enabled for any selected node; EditSelectedGateway finds the gateway itself.
			this._editGatewayButton.Enabled = node != null;

			if(node != null)
			{
				IDictionary properties = new Hashtable();
				node.FillPropertyTable(properties);
			}

			if (node is GatewayNetworkNode)
			{
				// Scan is enabled only for a gateway whose scan is not running.
				this._scanNetworkButton.Enabled = !(node as GatewayNetworkNode).NetworkScanInProgress;
			}
			else
			{
				this._scanNetworkButton.Enabled = false;
			}
            
			// OK stays disabled for gateways and dummy devices and is enabled only for a real
			// device row.
			this._okButton.Enabled = false;
			if (node is DeviceNetworkNode && !((DeviceNetworkNode)node).IsDummy) 
			{				
				this._okButton.Enabled = true;
			}

            // The whole tree is expanded on each call, so devices added by a scan are shown.
            this._networkPathTreeTableView.ExpandAll();
		}

		/// <summary>
		/// DeviceCallbackHandler
		/// </summary>
		/// <param name="devDesc">Target description</param>
		/// <param name="gwNode">Gateway node</param>
		private void DeviceCallback(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			// Reports that arrive after the dialog is disposed are dropped.
			if (this.IsDisposed)
			{
				return;
			}

			// A device found by an asynchronous scan is reported on the scan's thread.
			if (this.InvokeRequired)
			{
				// The same call is posted with its arguments to the UI thread, where the body
				// below then runs.
				this.BeginInvoke(new DeviceCallbackHandler(this.DeviceCallback), devDesc, gwNode);
				return;
			}

			try
			{
				// A device is added only if the model still holds this same gateway instance under
				// its GUID, so reports for a removed or replaced gateway are ignored.
				if (this._networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
				{
					DeviceNetworkNode node = this._networkModel.AddDevice(gwNode, devDesc);
					// When the device is its parent's first child, the parent row is expanded so
					// the device shows.
					if (node.Parent != null && node.Parent.ChildCount == 1)
					{
						TreeTableViewNode viewNode = this._networkPathTreeTableView.GetViewNode(node.Parent);
						if (viewNode != null)
						{
							viewNode.Expand();
						}
					}
				}
			}
			catch (NodeExistsException)
			{
				// A device that is already in the model raises NodeExistsException, and the
				// repeated report is ignored.
				return;
			}
		}

		/// <summary>
		/// ScanComplete event handler
		/// </summary>
		/// <param name="asyncRes">Result</param>
		private void ScanComplete(IAsyncResult asyncRes)
		{
			try
			{
				// The async state is the gateway that TriggerNetworkScan passed to
				// BeginNetworkScan.
				GatewayNetworkNode gwNode = asyncRes.AsyncState as GatewayNetworkNode;
				gwNode.EndNetworkScan(asyncRes);

				if (!this.IsDisposed)
				{
					MethodInvoker refresh = delegate
					{
						// Checked again because BeginInvoke runs the delegate later, when the
						// dialog may already be closed.
						if (!this.IsDisposed)
						{
							this._networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
							this.UpdateControlStates();
						}
					};

					// ScanComplete may run on the scan's thread, so the refresh is posted to the
					// UI thread.
					if (this.InvokeRequired)
					{
						this.BeginInvoke(refresh);
					}
					else
					{
						refresh();
					}
				}
			}
			catch
			{
				// Any failure, including one from EndNetworkScan, is shown as a prompt to check
				// the gateway settings.
				SystemInstances.Engine.MessageService.Error(Resources.Error_ScanCheckGwSettings);
			}
		}

		/// <summary>
		/// Delete device from network path construction
		/// </summary>
		private void DeleteSelectedDevice()
		{
			NetworkNode node = this.SelectedNetworkNode;

			// The selected gateway or device is removed from the model; other node types are left
			// as they are.
			if (node is GatewayNetworkNode)
			{
				this._networkModel.RemoveGateway((GatewayNetworkNode)node);
			}
			else if (node is DeviceNetworkNode)
			{
				this._networkModel.RemoveDevice((DeviceNetworkNode)node);
			}
		}

		/// <summary>
		/// Event handler for editGateway button
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">EventArgs</param>
		private void _editGatewayButton_Click(object sender, EventArgs e)
		{
			this.EditSelectedGateway();
		}

		internal void EditSelectedGateway()
		{
			GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);

			if (gwNode == null)
			{
				return;
			}

			// Only gateways using the GatewayDriver GUID from ObjectGuids.Mcs are edited; for
			// others the call does nothing.
			if (gwNode.Gateway.DriverGuid == ObjectGuids.Mcs.GatewayDriver)
			{
				ICommand optionsCmd = SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.OptionsCommand);
				if (optionsCmd != null)
				{
					// Runs the options command with this GUID string as its only argument, then
					// rescans the current selection.
					optionsCmd.ExecuteBatch(new string[] { "{7FCE83BF-DD5F-4F22-86C7-58A1C396F0E0}" });
					this.TriggerNetworkScan();
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed</param>
		protected override void Dispose(bool disposing)
		{
			// components owns the image list, so it is disposed here with the form.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the dialog controls
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectOnlineDeviceDialog));
			this._cancelButton = new Button();
			this._okButton = new Button();
			this._networkImageList = new ImageList(this.components);
			this.groupBox1 = new GroupBox();
			this._networkPathTreeTableView = new TreeTableView();
			this._editGatewayButton = new Button();
			this._scanNetworkButton = new Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new EventHandler(this.OnOkButtonClick);
			// 
			// _networkImageList
			// 
			this._networkImageList.ImageStream = (ImageListStreamer)resources.GetObject("_networkImageList.ImageStream");
			this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._networkImageList.Images.SetKeyName(0, "Gateway.ico");
			this._networkImageList.Images.SetKeyName(1, "Programmable Drive.ico");
			this._networkImageList.Images.SetKeyName(2, "Drive.ico");
			this._networkImageList.Images.SetKeyName(3, "EmptySlot.ico");
			this._networkImageList.Images.SetKeyName(4, "UsedSlot.ico");
			this._networkImageList.Images.SetKeyName(5, "Application Module.ico");
			this._networkImageList.Images.SetKeyName(6, "NetworkAdapter.ico");
			this._networkImageList.Images.SetKeyName(7, "OtherModule.ico");
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this._networkPathTreeTableView);
			this.groupBox1.Controls.Add(this._editGatewayButton);
			this.groupBox1.Controls.Add(this._scanNetworkButton);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _networkPathTreeTableView
			// 
			this._networkPathTreeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._networkPathTreeTableView, "_networkPathTreeTableView");
			this._networkPathTreeTableView.AutoRestoreSelection = false;
			this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._networkPathTreeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._networkPathTreeTableView.ForceFocusOnClick = false;
			this._networkPathTreeTableView.GridLines = false;
			this._networkPathTreeTableView.HeaderStyle = ColumnHeaderStyle.None;
			this._networkPathTreeTableView.HideSelection = false;
			this._networkPathTreeTableView.ImmediateEdit = false;
			this._networkPathTreeTableView.Indent = 20;
			this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
			this._networkPathTreeTableView.Model = null;
			this._networkPathTreeTableView.MultiSelect = false;
			this._networkPathTreeTableView.Name = "_networkPathTreeTableView";
			this._networkPathTreeTableView.NoSearchStrings = false;
			this._networkPathTreeTableView.OnlyWhenFocused = false;
			this._networkPathTreeTableView.OpenEditOnDblClk = false;
			this._networkPathTreeTableView.ReadOnly = false;
			this._networkPathTreeTableView.Scrollable = true;
			this._networkPathTreeTableView.ShowLines = true;
			this._networkPathTreeTableView.ShowPlusMinus = true;
			this._networkPathTreeTableView.ShowRootLines = true;
			this._networkPathTreeTableView.SmallImageList = null;
			this._networkPathTreeTableView.ToggleOnDblClk = false;
			this._networkPathTreeTableView.SelectionChanged += new EventHandler(this.OnNetworkPathTreeTableViewSelectionChanged);
			this._networkPathTreeTableView.DoubleClick += new EventHandler(this.OnNetworkPathTreeTableViewDoubleClick);
			this._networkPathTreeTableView.KeyUp += new KeyEventHandler(this.OnNetworkPathTreeTableViewKeyUp);
			// 
			// _editGatewayButton
			// 
			resources.ApplyResources(this._editGatewayButton, "_editGatewayButton");
			this._editGatewayButton.Name = "_editGatewayButton";
			this._editGatewayButton.Click += new EventHandler(this._editGatewayButton_Click);
			// 
			// _scanNetworkButton
			// 
			resources.ApplyResources(this._scanNetworkButton, "_scanNetworkButton");
			this._scanNetworkButton.Name = "_scanNetworkButton";
			this._scanNetworkButton.Click += new EventHandler(this.OnScanNetworkButtonClick);
			// 
			// SelectOnlineDeviceDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectOnlineDeviceDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
