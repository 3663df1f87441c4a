using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
// using FenveZa.Common.WPFUserControls.Controls.TargetSettings; (not in the repository; nothing of it is used)
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Common.WPFUserControls.Views;
using FenveZa.ElreVia.DralaTia.WpfHelpers;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.Devices.Editors.Models;
using FenveZa.MachineControlStudio.NetworkScanner;
using FenveZa.Devices.Editors.Properties;

using _3S.ElreVia.Controls;
// using _3S.ElreVia.Controls.Collections; (not in the repository; nothing of it is used)
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceCommunicationEditor;

namespace FenveZa.Devices.Editors
{
	/// <summary>
	/// This class is intended to hold all the communication to the controllers outside of the
	/// compiling of the program.  This includes enumerating devices, obtaining settings, and
	/// changing the active device.
	/// </summary>
	public class CommunicationPage : System.Windows.Forms.UserControl, ICommunicationEditor, IDeviceCommunicationEditor2
	{
		/// <summary>
		/// Holds information about the node address and the address resolver
		/// to use until the scan begins.
		/// </summary>
		private NodeResolverInfo _nodeResolverInfo = null;

		/// <summary>
		/// The device address which is being used for the operations in this form until the scan is complete
		/// </summary>
		private IDeviceAddress _deviceAddressToUse = null;

		/// <summary>
		/// Flag indicating view is being updated programatically.
		/// </summary>
		private bool _sBInUpdate = false;

		/// <summary>
		/// Device Editor Frame, used to communicate with the DeviceContext object.
		/// </summary>
		private IDeviceEditorFrame _editorFrame;

		/// <summary>
		/// Model to use to populate the network path tree
		/// </summary>
		NetworkModel _networkModel = null;

		/// <summary>The placeholder text shown in the address label before an address has been set.</summary>
		private const string UnsetActiveAddress = "[ActiveAddress]";

		#region Variables

		/// <summary>
		/// This constant IID represents the CTGateway object.</summary>
		internal const string StringGatewayIdentifier = @"89A6DC71-DA43-43e6-BD3C-DAEC43D49856";

		/// <summary>This constant IID represents this plugin editor page.</summary>
		internal const string CTCommunicationPageIdentifier = @"CTCommunicationPage";

		/// <summary>The constant size of the map is 48b.</summary>
		internal const byte TcpAddressBitLength = 48;

		/// <summary>The node address length for serial addresses.</summary>
		internal const int MaxNodeaddrLen = 15;

		/// <summary>The gateway UDP port.</summary>
		internal const ushort UdpPort = (ushort)1740;

		/// <summary>The gateway TCP port.</summary>
		internal const ushort TcpPort = (ushort)11740;

		private System.Windows.Forms.ImageList _networkImageList;
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label _labelAddress;
		private System.Windows.Forms.Button _buttonChangeAddress;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _addEditGatewayButton;
		private System.Windows.Forms.Button _scanNetworkButton;
		private System.Windows.Forms.Button _setActivePathButton;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;
		private _3S.ElreVia.Controls.Controls.TreeTableView _networkPathTreeTableView;
		private System.Windows.Forms.Button _winkDeviceButton;
		private System.Windows.Forms.ToolStripMenuItem _scanSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _commsTimeoutsToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStripOptSettings;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

		// Device image list enumeration

		/// <summary>Image index for gateway.</summary>
		internal const int ImageGateway = 0;

		/// <summary>Image index for a drive (programmable).</summary>
		internal const int ImageDriveProgrammable = 1;

		/// <summary>Image index for non-programmable drive.</summary>
		internal const int ImageDriveNonProgrammable = 2;

		/// <summary>Image index for empty slot.</summary>
		internal const int ImageOptionEmpty = 3;

		/// <summary>Image index for slot with device.</summary>
		internal const int ImageOptionUsed = 4;

		/// <summary>Image index for application module.</summary>
		internal const int ImageOptionModule = 5;

		/// <summary>Image index for ethernet device.</summary>
		internal const int ImageOptionEthernet = 6;

		/// <summary>Image index for unknown module type.</summary>
		internal const int ImageOptionOther = 7;

		/// <summary>Image index for unknown device.</summary>
		internal const int ImageUnknownDevice = 8;

		/// <summary>Image index for coupler.</summary>
		internal const int ImageCoupler = 9;

		/// <summary>Image index for FF module.</summary>
		internal const int ImageFFOptionModule = 10;

		/// <summary>
		/// Device this editor page belongs to.
		/// IMPORTANT NOTE!! : don't use this, use GetOnlineDevice() instead,
		/// otherwise one device
		/// can't have more than one online instance
		/// </summary>
		private IOnlineDevice _onldev = null;

        #region Dictionary to track number of gateway scan responses.
		/// <summary>
		/// Remember the number of devices found for each gateway in the network for an online session.
		/// </summary>
		Dictionary<Guid, int> _dictNumDevicesFound = new Dictionary<Guid, int>();
        #endregion

        #endregion

        #region Properties

		/// <summary>Returns the IDGuid of the CTGateway object.</summary>
		public static Guid CTGateway
        {
            get
            {
                // Returns the first gateway using the product's gateway driver, or Guid.Empty when
                // none exists.
                foreach (IGateway gtw in SystemInstances.OnlineMgr.GetGateways())
                {
                    if (gtw.DriverGuid == ObjectGuids.Mcs.GatewayDriver)
                    {
                        return gtw.GatewayGuid;
                    }
                }
                return Guid.Empty;
            }
        }

		/// <summary>Returns or sets the node address of the active device.</summary>
		internal NetworkNode SelectedNetworkNode
		{
			get
			{
				if (_networkPathTreeTableView.SelectedNodes.Count > 0)
				{
					return (NetworkNode)this._networkPathTreeTableView.GetModelNode(
						this._networkPathTreeTableView.SelectedNodes[0]);
				}
				return null;
			}
			set
			{
				if (value != null)
				{

					TreeTableViewNode node = this._networkPathTreeTableView.GetViewNode(value);
					if (node != null)
					{
						node.EnsureVisible(0);
						node.Selected = true;
					}

				}
			}
		}

		/// <summary>
		///Returns or sets the device object associated with this frame.  If the node doesn't
		///exist a new one is created and attached to the DeviceContext.
		///</summary>
		internal IDeviceObject ProjectDevice
		{
			get { return DeviceEditorFrame.GetDeviceObject(false); }
		}

		/// <summary>
		/// Get the device id to which this editor page belongs.
		/// </summary>
		/// <value>Gets the device identifier.</value>
		internal DeviceId ProjectDeviceId
		{
			get
			{
				return ElreVia.Comms.DeviceId.Parse(ProjectDevice.DeviceIdentification.Id);
			}
		}

		/// <summary>
		/// Gets the helper used to create and assign device addresses.
		/// </summary>
		private static IAutoAddressHelper AddressHelper
		{
			get
			{
				return CoreHelper.GetSystemInstance<IAutoAddressHelper>();
			}
		}

		#endregion

		#region Constructor, Handle(bool)

		/// <summary>Constructs an instance of the CommunicationPage control class.</summary>
		public CommunicationPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(CommunicationPage));
			_networkImageList = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this._labelAddress = new System.Windows.Forms.Label();
			this._buttonChangeAddress = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._networkPathTreeTableView = new _3S.ElreVia.Controls.Controls.TreeTableView();
			this._winkDeviceButton = new System.Windows.Forms.Button();
			this._addEditGatewayButton = new System.Windows.Forms.Button();
			this._scanNetworkButton = new System.Windows.Forms.Button();
			this._setActivePathButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._scanSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._commsTimeoutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuStripOptSettings = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.flowLayoutPanel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this._contextMenuStripOptSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// _networkImageList
			// 
			this._networkImageList.ImageStream =
				((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_networkImageList.ImageStream")));
			this._networkImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._networkImageList.Images.SetKeyName(ImageGateway, "Gateway.ico");
			this._networkImageList.Images.SetKeyName(ImageDriveProgrammable, "Programmable Drive.ico");
			this._networkImageList.Images.SetKeyName(ImageDriveNonProgrammable, "Drive.ico");
			this._networkImageList.Images.SetKeyName(ImageOptionEmpty, "EmptySlot.ico");
			this._networkImageList.Images.SetKeyName(ImageOptionUsed, "UsedSlot.ico");
			this._networkImageList.Images.SetKeyName(ImageOptionModule, "Application Module.ico");
			this._networkImageList.Images.SetKeyName(ImageOptionEthernet, "NetworkAdapter.ico");
			this._networkImageList.Images.SetKeyName(ImageOptionOther, "OtherModule.ico");
			this._networkImageList.Images.SetKeyName(ImageUnknownDevice, "OtherModule.ico");
			this._networkImageList.Images.SetKeyName(ImageCoupler, "Coupler.ico");
			this._networkImageList.Images.SetKeyName(ImageFFOptionModule, "FF Module.ico");
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(12, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(81, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Active Address:";
			// 
			// _labelAddress
			// 
			this._labelAddress.AutoSize = true;
			this._labelAddress.Location = new System.Drawing.Point(3, 0);
			this._labelAddress.Name = "_labelAddress";
			this._labelAddress.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
			this._labelAddress.Size = new System.Drawing.Size(81, 19);
			this._labelAddress.TabIndex = 14;
			this._labelAddress.Text = CommunicationPage.UnsetActiveAddress;
			// 
			// _buttonChangeAddress
			// 
			this._buttonChangeAddress.Location = new System.Drawing.Point(87, 0);
			this._buttonChangeAddress.Margin = new System.Windows.Forms.Padding(0);
			this._buttonChangeAddress.Name = "_buttonChangeAddress";
			this._buttonChangeAddress.Size = new System.Drawing.Size(30, 24);
			this._buttonChangeAddress.TabIndex = 15;
			this._buttonChangeAddress.Text = "...";
			this._buttonChangeAddress.UseVisualStyleBackColor = true;
			this._buttonChangeAddress.Click += new System.EventHandler(this.OnButtonChangeAddressClick);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this._labelAddress);
			this.flowLayoutPanel1.Controls.Add(this._buttonChangeAddress);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(99, 19);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(455, 28);
			this.flowLayoutPanel1.TabIndex = 16;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor =
				((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
					System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this._networkPathTreeTableView);
			this.groupBox1.Controls.Add(this._winkDeviceButton);
			this.groupBox1.Controls.Add(this._addEditGatewayButton);
			this.groupBox1.Controls.Add(this._scanNetworkButton);
			this.groupBox1.Controls.Add(this._setActivePathButton);
            this.groupBox1.Location = new System.Drawing.Point(21, 102);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(624, 329);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Network scan and discovery";
			// 
			// _networkPathTreeTableView
			// 
			this._networkPathTreeTableView.AllowColumnReorder = false;
			this._networkPathTreeTableView.Anchor =
				((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
					System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
			this._networkPathTreeTableView.AutoRestoreSelection = false;
			this._networkPathTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._networkPathTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._networkPathTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._networkPathTreeTableView.ForceFocusOnClick = false;
			this._networkPathTreeTableView.GridLines = false;
			this._networkPathTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._networkPathTreeTableView.HideSelection = false;
			this._networkPathTreeTableView.ImmediateEdit = false;
			this._networkPathTreeTableView.Indent = 20;
			this._networkPathTreeTableView.KeepColumnWidthsAdjusted = true;
			this._networkPathTreeTableView.Location = new System.Drawing.Point(15, 62);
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
			this._networkPathTreeTableView.Size = new System.Drawing.Size(594, 249);
			this._networkPathTreeTableView.SmallImageList = null;
			this._networkPathTreeTableView.TabIndex = 1;
			this._networkPathTreeTableView.ToggleOnDblClk = false;
			this._networkPathTreeTableView.SelectionChanged +=
				new System.EventHandler(this.OnNetworkPathTreeTableViewSelectionChanged);
			this._networkPathTreeTableView.DoubleClick +=
				new System.EventHandler(this.OnNetworkPathTreeTableViewDoubleClick);
			// 
			// _winkDeviceButton
			// 
			this._winkDeviceButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._winkDeviceButton.Location = new System.Drawing.Point(367, 28);
			this._winkDeviceButton.Name = "_winkDeviceButton";
			this._winkDeviceButton.Size = new System.Drawing.Size(104, 28);
			this._winkDeviceButton.TabIndex = 17;
			this._winkDeviceButton.Text = "Wink device";
			this._winkDeviceButton.Click += new System.EventHandler(this.OnWinkDeviceButtonClick);
			// 
			// _addEditGatewayButton
			// 
			this._addEditGatewayButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._addEditGatewayButton.Location = new System.Drawing.Point(125, 28);
			this._addEditGatewayButton.Name = "_addEditGatewayButton";
            this._addEditGatewayButton.Size = new System.Drawing.Size(104, 28);
			this._addEditGatewayButton.TabIndex = 16;
            this._addEditGatewayButton.Text = "Settings";
			this._addEditGatewayButton.Click += new System.EventHandler(this.OnSettingsButtonClick);
			// 
			// _scanNetworkButton
			// 
			this._scanNetworkButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._scanNetworkButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,
				System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._scanNetworkButton.Location = new System.Drawing.Point(15, 28);
			this._scanNetworkButton.Name = "_scanNetworkButton";
			this._scanNetworkButton.Size = new System.Drawing.Size(104, 28);
			this._scanNetworkButton.TabIndex = 13;
			this._scanNetworkButton.Text = "Scan for devices";
			this._scanNetworkButton.Click += new System.EventHandler(this.OnScanNetworkButtonClick);
			// 
			// _setActivePathButton
			// 
			this._setActivePathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._setActivePathButton.Location = new System.Drawing.Point(257, 28);
			this._setActivePathButton.Name = "_setActivePathButton";
			this._setActivePathButton.Size = new System.Drawing.Size(104, 28);
			this._setActivePathButton.TabIndex = 12;
			this._setActivePathButton.Text = "Set device active";
			this._setActivePathButton.Click += new System.EventHandler(this.OnSetActivePathButtonClick);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(15, 12);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(540, 13);
			this.label2.TabIndex = 18;
            this.label2.Text = "To change the address scan the network below and select a discovered device or manually change the address.";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor =
				((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
					System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.flowLayoutPanel1);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Location = new System.Drawing.Point(21, 43);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(624, 51);
			this.groupBox2.TabIndex = 19;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Current settings";
			// 
			// _scanSettingsToolStripMenuItem
			// 
			this._scanSettingsToolStripMenuItem.AutoSize = false;
			this._scanSettingsToolStripMenuItem.Image = Properties.Resources.NetworkScanner;
			this._scanSettingsToolStripMenuItem.Name = "_scanSettingsToolStripMenuItem";
			this._scanSettingsToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			this._scanSettingsToolStripMenuItem.Text = "Scan";
			this._scanSettingsToolStripMenuItem.Click += new System.EventHandler(this.OnEditGatewayButtonClick);
			// 
			// _commsTimeoutsToolStripMenuItem
			// 
			this._commsTimeoutsToolStripMenuItem.AutoSize = false;
			this._commsTimeoutsToolStripMenuItem.Image =
				((System.Drawing.Image)(resources.GetObject("_commsTimeoutsToolStripMenuItem.Image")));
			this._commsTimeoutsToolStripMenuItem.Name = "_commsTimeoutsToolStripMenuItem";
			this._commsTimeoutsToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			this._commsTimeoutsToolStripMenuItem.Text = "Communications";
			this._commsTimeoutsToolStripMenuItem.Click += new System.EventHandler(this.OnEditCommsSettingsButtonClick);
			// 
			// _contextMenuStripOptSettings
			// 
			this._contextMenuStripOptSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._scanSettingsToolStripMenuItem,
            this._commsTimeoutsToolStripMenuItem});
			this._contextMenuStripOptSettings.MaximumSize = new System.Drawing.Size(145, 0);
			this._contextMenuStripOptSettings.Name = "contextMenuStripOptSettings";
			this._contextMenuStripOptSettings.Size = new System.Drawing.Size(145, 48);
			// 
			// CommunicationPage
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "CommunicationPage";
			this.Size = new System.Drawing.Size(661, 446);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this._contextMenuStripOptSettings.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Handles windows message to stop delete key from
		/// being sent to the control true = stop processing, false continue processing
		/// </summary>
		/// <param name="keyData">The key being processed</param>
		/// <returns>Cancels delete key continued processing</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Delete is swallowed here so it never reaches the tree view.
			if (keyData == Keys.Delete)
			{
				return true;
			}
			else
			{
				// The base result is discarded, so every key other than Delete is reported as not
				// handled.
				base.ProcessDialogKey(keyData);
			}
			return false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Overridden. Hooks up to the online device and network model events.
		/// </summary>
		/// <param name="e">Describes the event arguments of the occured event.</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (this._onldev != null)
			{
				this._onldev.AfterDeviceLogin += AfterDeviceLogin;
				this._onldev.AfterDeviceLogout += AfterDeviceLogout;
			}

			// The model is created in Reload, so Reload must have run before the handle is created
			// or this throws.
			this._networkModel.BeforeActivePathChanged += OnBeforeActivePathChanged;
			this._networkModel.ActivePathChanged += OnActivePathChanged;
			this._networkPathTreeTableView.Model = this._networkModel;

			UpdateControlStates();

			this._networkPathTreeTableView.ExpandAll();
		}

		/// <summary>
		/// Overridden. Unhooks the online device and network model events.
		/// </summary>
		/// <param name="e">Empty event arguments data structure about the event.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Unsubscribing here pairs with OnHandleCreated so a recreated handle does not attach
			// the handlers twice.
			this._networkModel.BeforeActivePathChanged -= OnBeforeActivePathChanged;
			this._networkModel.ActivePathChanged -= OnActivePathChanged;

			this._networkPathTreeTableView.Model = null;

			if (this._onldev != null)
			{
				this._onldev.AfterDeviceLogin -= AfterDeviceLogin;
				this._onldev.AfterDeviceLogout -= AfterDeviceLogout;
			}

			base.OnHandleDestroyed(e);
		}

		#endregion

		#region Private and Public Methods

		/// <summary>
		/// Get online device associated with the editor object.
		/// </summary>
		/// <returns>Online device where editor object is devices.</returns>
		internal IOnlineDevice GetOnlineDevice()
		{
			// Lookup failures are swallowed and the field stays null, so each later call tries
			// again.
			if (this._onldev == null) // try connecting if not
			{
				try
				{
					this._onldev = SystemInstances.OnlineMgr.GetOnlineDevice(((IEditorView)this._editorFrame).Editor.ObjectGuid);
				}
				catch (Exception)
				{
				}
			}

			return this._onldev;
		}

		/// <summary>
		/// Returns the currently selected node or the default node if none is selected.
		/// </summary>
		internal NetworkNode GetSelectedNodeOrDefault()
		{
			NetworkNode currNode = this.SelectedNetworkNode;
			if ((currNode == null) && this._networkPathTreeTableView.Nodes.Any())
			{
				currNode = (NetworkNode)this._networkPathTreeTableView.GetModelNode(this._networkPathTreeTableView.Nodes[0]);
			}

			return currNode;
		}

		/// <summary>
		/// This method is called when the after logout event is fired.  This handles updating the
		/// UI to signify that the device is logged out.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void AfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			this._setActivePathButton.Enabled = (this.SelectedNetworkNode is DeviceNetworkNode);
			this._winkDeviceButton.Enabled = this._setActivePathButton.Enabled;
		}

		/// <summary>
		/// This method is called when the after login event is fired.  This handles updating the
		/// UI to signify that the device is logged in.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void AfterDeviceLogin(object sender, OnlineEventArgs e)
		{
			this._setActivePathButton.Enabled = false;
			this._winkDeviceButton.Enabled = this._setActivePathButton.Enabled;
		}

		/// <summary>
		/// This method is called when the BeforeActivePathChanged event occurs.  This handles
		/// telling subcribers to cancel the command if the user hits cancel on the save dialog.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnBeforeActivePathChanged(object sender, CancelEventArgsEx e)
		{
			// The page's own subscribers are asked first; a cancel from them cancels the model
			// change, and the checks continue so a second cause can also be recorded.
			if (!this.RaiseBeforeActivePathChanged())
			{
				e.Cancel(new Exception(Properties.Resources.ActivePathCancelled));
			}

			if (this._sBInUpdate)
				return;

			// Passing true asks for a writable device object; null means the settings cannot be
			// changed, so the path change is cancelled.
			if (this._editorFrame.GetDeviceObject(true) == null)
			{
				e.Cancel(new Exception("Device object not writeable"));
			}
		}

		/// <summary>
		/// This method is called when the active path has been changed.  This method updates the
		/// device context settings to reflect the pending address activation.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnActivePathChanged(object sender, System.EventArgs e)
		{
			if (!this._sBInUpdate)
			{
				IDeviceObject currDevice = this._editorFrame.GetDeviceObject(true);
				if (currDevice != null)
				{
					// The flag stops the writes below to the communication settings from feeding
					// back into this handler through model events.
					this._sBInUpdate = true;

					DeviceNetworkNode activeNode = this._networkModel.ActiveDeviceNode;
					if (activeNode != null)
					{
						// Save these in recent history
						OptionsHelper.LastActiveDeviceAddress = activeNode.DeviceAddress.ToString();
						OptionsHelper.LastActiveDeviceName = activeNode.Name;

						GatewayNetworkNode gtwNode = NetworkModelHelper.GetGatewayNode(activeNode);
						if (gtwNode != null)
						{
							currDevice.CommunicationSettings.Gateway = gtwNode.Gateway.GatewayGuid;
							currDevice.CommunicationSettings.Address = activeNode.DeviceAddress;
						}

						SetDeviceNameToDeviceObject(currDevice, activeNode.Name);
						this.UpdateCurrentAddress(activeNode.DeviceAddress);
					}
					else
					{
						OptionsHelper.LastActiveDeviceAddress = currDevice.CommunicationSettings.Address.ToString();
						OptionsHelper.LastActiveDeviceName = string.Empty;

						if (currDevice.CommunicationSettings is ICommunicationSettings2)
						{
							OptionsHelper.LastActiveDeviceName =
								((ICommunicationSettings2)currDevice.CommunicationSettings).Name;
						}
						else if (currDevice.CommunicationSettings is ICommunicationSettingsWithStorageLocation)
						{
							ICommunicationSettings2 commSettings =
								((ICommunicationSettingsWithStorageLocation)
								currDevice.CommunicationSettings).ProjectCommunicationSettings as ICommunicationSettings2;
							if (commSettings != null)
							{
								OptionsHelper.LastActiveDeviceName = commSettings.Name;
							}
						}

						// With no active node the gateway is cleared and the address is reset,
						// after the last address and name have been stored in the options.
						currDevice.CommunicationSettings.Gateway = Guid.Empty;
						currDevice.CommunicationSettings.Address.SetAddress("00");
					}

					this._sBInUpdate = false;
				}
			}

			this.RaiseActivePathChanged();
		}

		/// <summary>
		/// Raises the BeforeActivePathChanged event.
		/// </summary>
		protected bool RaiseBeforeActivePathChanged()
		{
			CancelEventArgsEx ccw =
				new CancelEventArgsEx();

			if (this.BeforeActivePathChanged != null)
			{
				BeforeActivePathChanged(this, ccw);
				// Any subscriber that records an exception in the arguments vetoes the change.
				if (ccw.Exception != null)
				{
					// if exception occurs or cancel, cancelling activepath
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Raises the ActivePathChanged event.
		/// </summary>
		protected void RaiseActivePathChanged()
		{
			if (this.ActivePathChanged != null)
			{
				this.ActivePathChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// This method is called when the change address button is clicked.  It handles
		/// updating the Device Context settings to reflect the new address and gateway.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnButtonChangeAddressClick(object sender, EventArgs e)
		{
			IDeviceObject currEditorDevice = this._editorFrame.GetDeviceObject(true);
			if (currEditorDevice == null)
			{
				return;
			}

			// The UI Automation Address Resolver no longer exists so creating address from helper:
			ICTDeviceAddress ctCommsAddress = currEditorDevice.CommunicationSettings?.Address as ICTDeviceAddress;
            // When the device has no CT address a new one is created from the helper and stored on
            // the device; Ethernet devices get the Ethernet protocol, others the default RTU
            // protocol.
            if (ctCommsAddress == null)
			{
                //Default to non-ethernet communication:
                ctCommsAddress = AddressHelper.GetNextAddress(currEditorDevice);
				CommsServer.Protocol protocol = DeviceHelper.IsEthernetDevice(currEditorDevice) ? CommsServer.Protocol.EthernetProtocol() : CommsServer.Protocol.DefaultRTUProtocol();
                ctCommsAddress.SetCTAddress(ctCommsAddress.CreateCommsAddress(), protocol);
                currEditorDevice.CommunicationSettings.Address = ctCommsAddress;
			}

		    if (ctCommsAddress != null)
		    {
		        CommsServer.CommsAddress currAddress = ctCommsAddress.CreateCommsAddress();
		        if (currAddress != null)
		        {
		            CommsServer.Protocol currProtocol = ctCommsAddress.CreateCommsProtocol();

		            Connection.CommsAddress currentTargetCommsAddress = null;
		            if (currProtocol.Value == CommsServer.Protocol.T_PROTOCOL.T_RTU)
		            {
		                currentTargetCommsAddress =
                            Connection.CommsAddress.CreateRTUAddress(currAddress.PrimaryAddressAsInteger, currAddress.OptionAddressAsInteger, currProtocol.ComPort > 0 ? currProtocol.ComPort : 1);
		            }
		            else
		            {
		                currentTargetCommsAddress =
		                    Connection.CommsAddress.CreateIPAddress(currAddress.ToString());
	                }

			        bool isFFMci = DeviceTypeHelper.IsFFMCi(currEditorDevice);
			        bool isEthernetDriveWithFFMciChild = DeviceHelper.IsDriveWithFFMCi(currEditorDevice);

			        CommsAddressEditorViewModel commsAddressEditorViewModel = new CommsAddressEditorViewModel(currentTargetCommsAddress)
			        {
                        AllowProtocolChange = !(isFFMci || isEthernetDriveWithFFMciChild) 			        
			        };

			        commsAddressEditorViewModel.CommsAddressProperties.DefaultIPAddress = Connection.CommsAddress.CreateIPAddress("192.168.1.1");

			        Window window = new CommsAddressEditorView(commsAddressEditorViewModel);
			        window.Title = "Communication Settings";

			        if (currProtocol.Value == CommsServer.Protocol.T_PROTOCOL.T_RTU)
			        {
			            commsAddressEditorViewModel.CommsAddressProperties.BaudRate = (CommsServer.BaudRate.ToInt(currProtocol.BaudRate));
			        }

			        WindowHelper.MakeDialogWindow(window);
			        WindowHelper.SetOwnerFromHWnd(window, ((IWin32Window)SystemInstances.FrameForm).Handle);
			        bool? dialogResult = window.ShowDialog();

			        // WPF DialogResult of true === WinForms DialogResult of OK
			        if (dialogResult.HasValue && dialogResult.Value)
			        {
			            // Are we an IP address or a serial address
			            if (commsAddressEditorViewModel.NewCommsAddress.IsIPAddress)
			            {
			                currProtocol.Value = CommsServer.Protocol.T_PROTOCOL.T_ETHERNET;
			                // A slot number of -1 means the device is not in a slot, so a plain IP
			                // address is used; otherwise the slot becomes the option part of the
			                // address.
			                if (SlotNumberHelperEx.SlotNumber(currEditorDevice) > -1)
			                {
			                    currAddress = CommsServer.CommsAddress.CreateIPAddressWithOption(
                                    commsAddressEditorViewModel.NewCommsAddress.IPAddressAndPort,
			                                                                        SlotNumberHelperEx.SlotNumber(currEditorDevice));
			                }
			                else
			                {
			                    currAddress = CommsServer.CommsAddress.CreateIPAddress(commsAddressEditorViewModel.NewCommsAddress.IPAddressAndPort);
			                }                            

			                if (isFFMci)
			                {
			                    // An FFMCi module and its parent drive share one IP address; the
			                    // drive gets option 0.
			                    IDeviceObject driveObject = ProjectHelper.FindObjectAbove<IDeviceObject>(currEditorDevice);
			                    if (driveObject != null)
			                    {
			                        // Change the FFMCi address aligned with drive
			                        (driveObject.CommunicationSettings?.Address as ICTDeviceAddress).SetCTAddress(
                                        CommsServer.CommsAddress.CreateIPAddressWithOption(
                                            commsAddressEditorViewModel.NewCommsAddress.IPAddressAndPort, 0), currProtocol);
			                    }
			                }
			            }
			            else
			            {
			                currProtocol.Value = FenveZa.CommsServer.Protocol.T_PROTOCOL.T_RTU;
			                currProtocol.BaudRate =
			                    CommsServer.BaudRate.Convert(commsAddressEditorViewModel.CommsAddressProperties.BaudRate);
			                currProtocol.ComPort =commsAddressEditorViewModel.NewCommsAddress.ComPort;

			                currAddress = CommsServer.CommsAddress.CreateRTUAddressWithOption(
                                (int)commsAddressEditorViewModel.NewCommsAddress.PrimaryAddressAsInteger,
			                    SlotNumberHelperEx.SlotNumber(currEditorDevice));
			            }

			            // Now set the address and protocol on our ICTDeviceAddress object
			            ctCommsAddress.SetCTAddress(currAddress, currProtocol);

                        this.UpdateViewAndChildAddresses(currEditorDevice);

			        }
		        }
		    }


		}

        /// <summary>Updates view and child addresses to the given device.</summary>
        /// <param name='dev'>The device to set the address to.</param>
        private void UpdateViewAndChildAddresses(IDeviceObject dev)
		{
			if (this._networkModel != null)
			{
				// Try and see if the address matches one that already exists.
				GatewayNetworkNode gwNode = this._networkModel.FindGateway(CTGateway);
				if (gwNode != null)
				{
					// An address that matches a scanned device makes that device active; otherwise
					// only the label and child slot addresses are updated and the tree is rebuilt.
					DeviceNetworkNode node = gwNode.FindDevice(dev.CommunicationSettings.Address);
					if (node != null)
					{
						this._networkModel.ActiveDeviceNode = node;
					}
					else
					{
						// Otherwise add it (without the Name)
						this.UpdateCurrentAddress(dev.CommunicationSettings.Address);
						this.SetChildDeviceAddresses(dev.CommunicationSettings.Address
						    as ICTDeviceAddress);
						this._networkModel.Rebuild(false);
					}
				}
			}
		}

		/// <summary>
		/// This method is called when the gateway edit button is clicked.  This handles
		/// displaying the gateway change dialog box.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnEditGatewayButtonClick(object sender, EventArgs e)
		{
			this.EditSelectedGateway();
		}

		/// <summary>
		/// This event is called when a node is double clicked.  A gateway node is scanned,
		/// a device node becomes the active device.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnNetworkPathTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			try
			{
				this.UpdateControlStates();
				if (this.SelectedNetworkNode != null)
				{
					if (this.SelectedNetworkNode is GatewayNetworkNode)
					{
						GatewayNetworkNode node = (GatewayNetworkNode)this.SelectedNetworkNode;
						this.ScanNetwork(node);
					}
					else
					{
						this._networkModel.ActiveDeviceNode = (DeviceNetworkNode)this.SelectedNetworkNode;
						if (this._networkModel.ActiveDeviceNode != null)
						{
							this.UpdateCurrentAddress(this._networkModel.ActiveDeviceNode.DeviceAddress);
							this.SetChildDeviceAddresses(this._networkModel.ActiveDeviceNode.DeviceAddress
							    as ICTDeviceAddress);
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// This method is called when the set active path button is clicked.  This handles
		/// setting the active path to the value that is currently selected.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnSetActivePathButtonClick(object sender, EventArgs e)
		{
			DeviceNetworkNode networkNode =
				this.SelectedNetworkNode as DeviceNetworkNode;
			if (networkNode != null)
			{
				this._networkModel.ActiveDeviceNode = networkNode;
				this.UpdateCurrentAddress(networkNode.DeviceAddress);
				this.SetChildDeviceAddresses(networkNode.DeviceAddress as ICTDeviceAddress);
			}
		}

		/// <summary>
		/// This method is called when the wink device button is clicked.  It sends the
		/// 'Wink' command to the selected device.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnWinkDeviceButtonClick(object sender, EventArgs e)
		{
			try
			{
				DeviceNetworkNode networkNode =
					this.SelectedNetworkNode as DeviceNetworkNode;
				if (networkNode != null)
				{
					CoreHelper.CreateInstanceSafe<INetworkHelper>(ObjectGuids.Mcs.NetworkHelper)
                        .Wink(networkNode.DeviceAddress as ICTDeviceAddress);
				}
			}
			catch (Exception)
			{
				SystemInstances.Engine.Frame.MessageService.Prompt("Unable to send 'Wink' command to device.", PromptChoice.OK, PromptResult.OK);
			}
		}

        /// <summary>This event is called when the scan network button is clicked.  This handles scanning a network for devices.</summary>
        /// <param name='sender'>The object raising the event.</param>
        /// <param name='e'>The event arguments describing the details of the event.</param>
        private void OnScanNetworkButtonClick(object sender, EventArgs e)
		{
			NetworkNode selectedNode = this.GetSelectedNodeOrDefault();
			if (selectedNode == null)
				return;

			GatewayNetworkNode gwNode = selectedNode as GatewayNetworkNode;
			try
			{
				if (gwNode == null)
				{
					gwNode = NetworkModelHelper.GetGatewayNode(selectedNode);
				}

				if (gwNode != null)
				{
					ScanNetwork(gwNode);
				}
			}
			catch { }
		}
		
		/// <summary>
		/// This method is called when the selected node changes.  It handles
		/// enabling the loginButtons as appropriately.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnNetworkPathTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}

		/// <summary>
		/// This method is called when the Settings button is clicked.  This handles displaying a
		/// context menu with options to configure device communication settings.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments describing the details of the event.</param>
		private void OnSettingsButtonClick(object sender, EventArgs e)
		{
			System.Windows.Forms.Button btnSettings = (System.Windows.Forms.Button)sender;
			this._contextMenuStripOptSettings.Show(btnSettings, new System.Drawing.Point(0, btnSettings.Height));
		}

        /// <summary>
        /// Displays the Communications Timeouts option category to enable the user to configure device communication settings.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Event args.</param>
        private void OnEditCommsSettingsButtonClick(object sender, EventArgs e)
        {
            ICommandManager12 commandManager = APEnvironment.CommandManager;
            if (commandManager == null)
            {
                return;
            }

            ((ICommandManager2)commandManager).ExecuteCommand(CommandGuids.Elrevia.OptionsCommand, new[]
                {
                    OptionEditorGuids.Mcs.CommsTimeoutsOptionsEditor.ToString()
                });
        }

		#endregion

		#region ICommunicationSettings implementation

		/// <summary>
		/// Returns the page name to show.
		/// </summary>
		/// <value>Returns the page name to show in the tab bar.</value>
		public string PageName
		{
			get { return Properties.Resources.PageName; }
		}

		/// <summary>
		/// Returns icon to show for communication settings page. Must be
		/// in 16x16 format (MS desktop icon standard).
		/// </summary>
		/// <value>Returns the icon to show in the tab bar.</value>
		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Control which is displayed in the tab bar tab item.
		/// </summary>
		/// <value>Returns the control to be shown in the tab bar</value>
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Reference device that holds this Device communication control.
		/// </summary>
		/// <value>Deliver the device that holds the subnodes to this device in this node.</value>
		public IDeviceEditorFrame DeviceEditorFrame
		{
			get
			{
				return this._editorFrame;
			}
			set
			{
				this._editorFrame = value;
			}
		}

        /// <summary>
        /// Whether the generic editor is hidden.
        /// </summary>
        /// <value>True when the device editor does NOT want to have the generic editor to be shell.</value>
        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets editor pages.
        /// </summary>
        /// <value>Pages associated with this editor</value>
		public IEditorPage[] Pages
		{
			get
            {
                return new IEditorPage[]
                {
                    this
                };
            }
		}

		/// <summary>
		/// Loads the text (data) from project to the editor (view) by the current mode (left "online" or "oflline").
		/// </summary>
		public void Reload()
		{
			try
			{
				this.UpdateCurrentAddress(this.ProjectDevice.CommunicationSettings.Address);

				this.GetOnlineDevice();

				long targetID = -1;
				long devIdent = -1;

				try
				{
					// The Id is read as hexadecimal after removing spaces, as in DeviceCallback;
					// on any failure both values stay -1.
					targetID = Convert.ToInt64(this.ProjectDevice.DeviceIdentification.Id.Replace(" ", ""), 16);
					devIdent = this.ProjectDevice.DeviceIdentification.Type;
				}
				catch
				{
				}

				this._networkPathTreeTableView.BeginUpdate();
				// The update flag is raised before the model is replaced so model events fired
				// during the rebuild do not write back into the device object or refresh the
				// buttons.
				this._sBInUpdate = true;
				if (this._networkModel != null)
				{
					this._networkModel.BeforeActivePathChanged -= OnBeforeActivePathChanged;
					this._networkModel.ActivePathChanged -= OnActivePathChanged;
				}
				this._networkModel = new NetworkModel(this, this._networkImageList, targetID, devIdent);
				if (this.IsHandleCreated)
				{
					this._networkModel.BeforeActivePathChanged += OnBeforeActivePathChanged;
					this._networkModel.ActivePathChanged += OnActivePathChanged;
				}
				this._networkPathTreeTableView.Model = this._networkModel;
				try
				{
					// Rebuild(false) is tried first and Rebuild(true) is the fallback when it
					// throws.
					this._networkModel.Rebuild(false);
				}
				catch
				{
					this._networkModel.Rebuild(true);
				}

				this.SetActiveNodeFromSettings();
			}
			finally
			{
				// Cleared in finally so a failure in the rebuild cannot leave the page suppressing
				// its own event handling.
				this._sBInUpdate = false;
				this._networkPathTreeTableView.EndUpdate();
			}

			this.UpdateControlStates();
		}

        /// <summary>Returns whether or not the page is being reloaded.</summary>
        internal bool IsReloading
		{
			get
			{
				return this._sBInUpdate;
			}
		}

		/// <summary>
		/// Saves data from view (editor) to model (project)
		/// </summary>
		/// <param name="bCommit">True to stay in page, false if the editor is closed after save.</param>
		public void Save(bool bCommit)
		{
		}

		/// <summary>
		/// Whether to display a message saying a scan is in progress.
		/// </summary>
		/// <param name="node">The node in question.  Can be an Gateway or Device  or null to check for any scans</param>
		internal bool IsScanInProgress(NetworkNode node)
		{
			if (node != null)
			{
				if (node is GatewayNetworkNode)
				{
					return ((GatewayNetworkNode)node).NetworkScanInProgress;
				}

				node = NetworkModelHelper.GetGatewayNode(node);
				if (node != null)
				{
					return ((GatewayNetworkNode)node).NetworkScanInProgress;
				}
			}
			else
			{
				for (int nIdx = 0; nIdx < this._networkModel.Sentinel.ChildCount; nIdx++)
				{
					try
					{
						GatewayNetworkNode gtwNode =
						this._networkModel.Sentinel.GetChild(nIdx) as GatewayNetworkNode;
						if (gtwNode != null)
						{
							if (gtwNode.NetworkScanInProgress)
							{
								return true;
							}
						}
					}
					catch { }
				}
			}

			return false;
		}

		/// <summary>
		/// Edits the gateway.
		/// </summary>
		internal void EditSelectedGateway()
		{
			NetworkNode selectedNode = this.GetSelectedNodeOrDefault();
			if (selectedNode == null)
				return;

			GatewayNetworkNode gatewayNode = NetworkModelHelper.GetGatewayNode(selectedNode);
			if (gatewayNode == null)
			{
				return;
			}

			if (gatewayNode.Gateway.DriverGuid == ObjectGuids.Mcs.GatewayDriver)
			{
				ICommand scannerOptionsCmd = SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.OptionsCommand);
				if (scannerOptionsCmd != null)
				{
					int nOptionsHash = NetworkScannerOptionsHelper.NetworkScannerSettingsHash;
					// The options command opens the network scanner page; a changed settings hash
					// afterwards, or a hash of -1, triggers a rescan.
					scannerOptionsCmd.ExecuteBatch(new string[1] { "{7FCE83BF-DD5F-4F22-86C7-58A1C396F0E0}" });
					if ((nOptionsHash == -1) || (nOptionsHash != NetworkScannerOptionsHelper.NetworkScannerSettingsHash))
					{
						ScanNetwork(gatewayNode);
					}
				}
			}
			else
			{
				GatewayForm optsForm = new GatewayForm();
				optsForm.Initialize(this._networkModel, this.SelectedNetworkNode as GatewayNetworkNode);
				if (optsForm.ShowDialog() == DialogResult.OK)
				{
					ScanNetwork(gatewayNode);
				}
			}
		}

		/// <summary>
		/// Sets the number of devices found via BeginNetworkScan for a particular GwGuid.
		/// This is to track whether the Gateway actually got a response.
		/// </summary>
		private void TrackGatewayStartScan(Guid gwGuid, bool bIsNetworkScan)
		{
			int nStartCount = 0;
			if (bIsNetworkScan)
				nStartCount = int.MaxValue;

			if (this._dictNumDevicesFound.ContainsKey(gwGuid))
				this._dictNumDevicesFound[gwGuid] = nStartCount;
			else
				this._dictNumDevicesFound.Add(gwGuid, nStartCount);
		}

		/// <summary>
		/// Gets the number of devices found via BeginNetworkScan for a particular GwGuid.
		/// This is to track whether the Gateway actually got a response.
		/// </summary>
		private int TrackGatewayGetDevicesFound(Guid gwGuid)
		{
			if (this._dictNumDevicesFound.ContainsKey(gwGuid))
				return _dictNumDevicesFound[gwGuid];

			return -1;
		}

		/// <summary>
		/// Sets active device path.
		/// </summary>
		internal void SetActivePath()
		{
			DeviceNetworkNode networkNode = this.SelectedNetworkNode as DeviceNetworkNode;
			if (networkNode != null)
			{
				this._networkModel.ActiveDeviceNode = networkNode;
				this.UpdateCurrentAddress(networkNode.DeviceAddress);
				this.SetChildDeviceAddresses(networkNode.DeviceAddress as ICTDeviceAddress);
			}
		}

		/// <summary>
		/// Scans the network of the gateway that holds the selected node.
		/// </summary>
		internal void ScanNetwork()
		{
			NetworkNode selectedNode = this.SelectedNetworkNode;
			if (selectedNode == null)
				return;

			GatewayNetworkNode gwNode = selectedNode as GatewayNetworkNode;
			try
			{
				if (gwNode == null)
				{
					gwNode = NetworkModelHelper.GetGatewayNode(selectedNode);
				}

				if (gwNode != null)
				{
					ScanNetwork(gwNode);
				}
			}
			catch { }
		}

		/// <summary>
		/// Current stored node resolver.
		/// </summary>
		internal NodeResolverInfo CurrentNodeResolver
		{
			get
			{
				return this._nodeResolverInfo;
			}
		}

		/// <summary>
		/// Builds a six byte array holding the port (big endian) followed by the IPv4 address bytes.
		/// </summary>
		/// <param name="ipaddress">The IP address.</param>
		/// <param name="usPort">The port.</param>
		/// <returns>The port and address bytes.</returns>
		internal static byte[] GetIPAddressAndPortBytes(IPAddress ipaddress, ushort usPort)
		{
			byte[] byIPAddressAndPort = new byte[6];

			try
			{
				byte[] byIPAddress = ipaddress.GetAddressBytes();
				byIPAddressAndPort[0] = (byte)(usPort >> 8);
				byIPAddressAndPort[1] = (byte)(usPort);
				for (int nTIdx = 2; nTIdx < 6; nTIdx++)
				{
					byIPAddressAndPort[nTIdx] = byIPAddress[nTIdx - 2];
				}
			}
			catch { }

			return byIPAddressAndPort;
		}

		/// <summary>
		/// This device callback is used during network scanning to add the currently reported
		/// device to the network path.
		/// </summary>
		/// <param name="devDesc">The device description of the new device to add.</param>
		/// <param name="gwNode">The gateway node to add the device to.</param>
		private void DeviceCallback(ITargetDescription devDesc, GatewayNetworkNode gwNode)
		{
			if (this.IsDisposed)
				return;

			// A device found by an asynchronous scan is reported on the scan's thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DeviceCallbackHandler(this.DeviceCallback), devDesc, gwNode);
				return;
			}

			try
			{
				// Devices reported for a gateway that has since been removed or replaced in the
				// model are dropped, because FindGateway must return this same node instance.
				if (this._networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
				{
					DeviceNetworkNode devNode = this._networkModel.AddDevice(gwNode, devDesc);
					// The parent is expanded only when the first child arrives, so later devices
					// do not re-expand a branch the user has collapsed.
					if ((devNode.Parent != null) && (devNode.Parent.ChildCount == 1))
					{
						TreeTableViewNode tableNode = this._networkPathTreeTableView.GetViewNode(devNode.Parent);
						if (tableNode != null)
						{
							tableNode.Expand();
						}
					}

					// Set active path if gateway and device match and there is an editor frame
					if (this._editorFrame != null)
					{
						var device = this._editorFrame.GetDeviceObject(false);
						if (device != null)
						{
							// The parse result is ignored; when the Id is not a plain hexadecimal
							// number deviceId_b stays 0 (TryParse sets it on failure), so the
							// Ident.Id comparisons below only match a reported Id of 0.
							long deviceId_b = -1;

							Int64.TryParse(device.DeviceIdentification.Id.Replace(" ", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out deviceId_b);

							// A gateway GUID that is not empty means the project device was
							// already bound, so stricter matching applies before the found device
							// becomes active.
							if (!(device.CommunicationSettings.Gateway.Equals(Guid.Empty)))
							{
								//Gateway already assigned - if this is not the same device we first connected to then it may have been replaced in project.

								if (device.CommunicationSettings.Gateway.Equals(gwNode.Gateway.GatewayGuid))
								{
									//Same gateway: address, identification and name must all match
									if ((device.CommunicationSettings.Address.Equals(devDesc.Address)) &&
									    (device.DeviceIdentification.Type == devDesc.Ident.Type) && (deviceId_b == devDesc.Ident.Id) &&
									    (device.CommunicationSettings is ICommunicationSettings2) &&
									    (((ICommunicationSettings2)device.CommunicationSettings).Name == devDesc.Name))
									{
										this._networkModel.SetActiveDevice(devNode, true, true);
									}
								}
								else
								{
									//Not the same gateway? We only check a few conditions before assuming this is still the same device :-
									// - Address and name must match the last active device
									// - Device identification must match

									if ((devNode.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress) &&
									    (devNode.Name == OptionsHelper.LastActiveDeviceName) &&
									    (device.DeviceIdentification.Type == devDesc.Ident.Type) && (deviceId_b == devDesc.Ident.Id))
									{
										// When the OEM customisation defines a SafetyPopup value,
										// a device found through another gateway is never made
										// active automatically.
										if (((IEngine3) SystemInstances.Engine).OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
											this._networkModel.SetActiveDevice(devNode, true, true);
									}
								}
							}
							else
							{
								//If gateway is not already assigned then we have to rely on the last active address and name to decide whether to switch
								if ((devNode.DeviceAddress.ToString() == OptionsHelper.LastActiveDeviceAddress) &&
								   (devNode.Name == OptionsHelper.LastActiveDeviceName) &&
								   (device.DeviceIdentification.Type == devDesc.Ident.Type) && (deviceId_b == devDesc.Ident.Id) && devNode != null)
								{
									if (((IEngine3)SystemInstances.Engine).OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") == null)
										this._networkModel.SetActiveDevice(devNode, false, true);
								}
							}
						}
					}
					else
					{
						this._networkModel.AddDeviceToGatewayCache(gwNode, devDesc);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// This method sets the active node from the device context settings.  Basically it connects
		/// the device object to the active path of the treeview.
		/// </summary>
		private void SetActiveNodeFromSettings()
		{
			ICommunicationSettings newCommSettings = this.ProjectDevice.CommunicationSettings;

			DeviceNetworkNode node =
				this._networkModel.FindDevice(newCommSettings.Gateway,
				newCommSettings.Address);

			this._networkModel.ActiveDeviceNode = node;
			this.SelectedNetworkNode = node;
		}

        //===============================
        // Editor page IEditorPage support
        //===============================

		/// <summary>Don't touch!</summary>
		/// <param name="lPosition"></param>
		/// <param name="nOffset"></param>
		/// <param name="nLength"></param>
		/// <returns></returns>
		public IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			return null;
		}

		/// <summary>Don't touch!</summary>
		/// <param name="nPosition1"></param>
		/// <param name="nOffset1"></param>
		/// <param name="nPosition2"></param>
		/// <param name="nOffset2"></param>
		/// <returns></returns>
		public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
		{
			// Positions are compared first, then offsets within the same position.
			if (nPosition1 == nPosition2)
			{
				return nOffset1.CompareTo(nOffset2);
			}
			else
				return nPosition1.CompareTo(nPosition2);
		}

		/// <summary>
		/// Gets unique ID of this page control among all IO-Device-editors
		/// </summary>
		/// <value>Unique ID for this page type.</value>
		public string PageIdentifier
		{
			get
			{
				return CTCommunicationPageIdentifier;
			}
		}

		/// <summary>Returns if this communication editor supports the Online-Mode.</summary>
		public bool HasOnlineMode
		{
			get
			{
				return true;
			}
		}

		/// <summary>Event raised before the Active Path changes.</summary>
		public event BeforeActivePathChangedEventHandler BeforeActivePathChanged;

		/// <summary>Event that indicates the Active Path has changed.</summary>
		public event ActivePathChangedEventHandler ActivePathChanged;

        /// <summary>Sets the device address of the child nodes to the given address.</summary>
        /// <param name="parentAddress">The parent address to set.</param>
        private void SetChildDeviceAddresses(ICTDeviceAddress parentAddress)
		{
			var device = this._editorFrame.GetDeviceObject(false);

			if (device != null)
			{
				foreach (Guid guidSubDev in device.MetaObject.SubObjectGuids)
				{
					IMetaObjectStub metaStub = SystemInstances.ObjectMgr.GetMetaObjectStub(
                        device.MetaObject.ProjectHandle, guidSubDev);
					// Slot devices and FFMCi modules below this device take their address from the
					// parent.
					if (typeof(ISlotDeviceObject).IsAssignableFrom(metaStub.ObjectType) || DeviceTypeHelper.IsFFMCi(metaStub))
					{
                        AddressHelper.SetSlotAddress(
                            device.MetaObject.ProjectHandle, guidSubDev, parentAddress);
					}
				}

				// An FFMCi module also pushes its address up to its parent drive.
				if (DeviceTypeHelper.IsFFMCi(device))
				{
				    AddressHelper.SetParentDriveAddress(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, parentAddress);
				}
			}
		}

        /// <summary>Updates the current address with the given device address.</summary>
        /// <param name="address">The address to set.</param>
        private void UpdateCurrentAddress(IDeviceAddress address)
		{
			string oldAddress = this._labelAddress.Text;

            ICTDeviceAddress ctAddress = address as ICTDeviceAddress;
		    if (ctAddress != null)
		    {
		        CommsServer.CommsAddress currCommsAddress = ctAddress.CreateCommsAddress();

		        CommsServer.Protocol currProtocol = ctAddress.CreateCommsProtocol();

		        // Ethernet device address as a string
                if (ctAddress.Protocol == CommsServer.Protocol.T_PROTOCOL.T_ETHERNET)
		        {
                    this._labelAddress.Text = currCommsAddress.WholeAddressAsString;
		        }
		        else
		        {
                    this._labelAddress.Text = string.Format("Node {0} (COM {1} - Baud Rate {2})",
                        currCommsAddress.PrimaryAddressAsInteger, currProtocol.ComPort, currProtocol.BaudRate.ToString().Substring(5));
                }
            }
            else
            {
                this._labelAddress.Text = "No address set.";
            }
            // The object's IP configuration is refreshed only on a real change, not when the label
            // still holds the initial placeholder from InitializeComponent.
            if (oldAddress != UnsetActiveAddress && oldAddress != this._labelAddress.Text)
            {
                ConfigHelper.RefreshObjectIPConfig(((IEditorView)this._editorFrame).Editor.ObjectGuid);
            }
        }

		/// <summary>
		/// Updates the state of the attached controls based on the selected node.
		/// </summary>
		private void UpdateControlStates()
		{
			if (this._sBInUpdate)
			{
				return;
			}

			NetworkNode selectedNode = this.SelectedNetworkNode;

			// if online, you can't jump to another device
			if ((this._onldev != null) && (this._onldev.IsConnected))
			{
				this._setActivePathButton.Enabled = false;
			}
			else if (selectedNode is DeviceNetworkNode)
			{
				DeviceNetworkNode devNode = selectedNode as DeviceNetworkNode;
				// For a device node that is a dummy or lacks a description or ident, the button
				// keeps its previous state.
				if (!(devNode.IsDummy))
				{
					if (devNode.DeviceDescription != null)
					{
						// if device has an ident
						if (devNode.DeviceDescription.Ident != null)
						{
							this._setActivePathButton.Enabled =
                                CommsDeviceHelper.IsAcceptableDownloadTarget(this.ProjectDevice, devNode);
						}
					}
				}
			}
			else
			{
				this._setActivePathButton.Enabled = false;
			}

			this._winkDeviceButton.Enabled = this._setActivePathButton.Enabled;

			// With nothing selected the first root node decides whether scanning is enabled.
			if (selectedNode == null)
			{
				selectedNode = this.GetSelectedNodeOrDefault();
			}

			if (selectedNode != null)
			{
				GatewayNetworkNode gwNode = null;
				if (selectedNode is GatewayNetworkNode)
				{
					gwNode = selectedNode as GatewayNetworkNode;
				}
				else if (selectedNode.Parent != null)
				{
					gwNode = NetworkModelHelper.GetGatewayNode(selectedNode);
				}
				if (gwNode != null)
				{
					bool bEnabled = !(gwNode.NetworkScanInProgress);
					this._scanNetworkButton.Enabled = bEnabled;
				}
			}

			// The Settings button follows the scan button, so both are disabled while the gateway
			// is scanning.
			this._addEditGatewayButton.Enabled = this._scanNetworkButton.Enabled;
		}

		/// <summary>
		/// This method sets the device name to the device object.
		/// </summary>
		/// <param name="device">The device object.</param>
		/// <param name="stName">The name to set.</param>
		private static bool SetDeviceNameToDeviceObject(IDeviceObject device, string stName)
		{
			if (device != null)
			{
				try
				{
					if (device.CommunicationSettings is IGenericInterfaceExtensionProvider)
					{
						if (((IGenericInterfaceExtensionProvider)device.CommunicationSettings).IsFunctionAvailable("SetName"))
						{
							XmlDocument inputDoc = new XmlDocument();
							inputDoc.AppendChild(inputDoc.CreateElement("Input"));
							if (inputDoc.DocumentElement != null)
							{
								inputDoc.DocumentElement.AppendChild(inputDoc.CreateElement("value"));
								if (inputDoc.DocumentElement != null)
								{
									// The value element carries the name into the generic SetName
									// function.
									XmlElement fileElem = inputDoc.DocumentElement["value"];
									if (fileElem != null)
									{
										fileElem.InnerText = stName;
									}
								}
							}

							((IGenericInterfaceExtensionProvider)device.CommunicationSettings).CallFunction("SetName", inputDoc);
						}
					}
					// True is returned even when the settings do not provide SetName.
					return true;
				}
				catch
				{
				}
			}
			return false;
		}

		/// <summary>
		/// This method scans the network path using the specified gateway as the base.  This
		/// handles repopulating the node collection with the found devices.
		/// </summary>
		/// <param name="gwNode">The gateway node to use for the scan.</param>
		private void ScanNetwork(GatewayNetworkNode gwNode)
		{
			if (gwNode != null && !gwNode.NetworkScanInProgress)
			{
				try
				{
					// Seeding the count with int.MaxValue for a network scan means ScanComplete
					// never reports "no device responding" for it, because the stored count is
					// always at least 1.
					this.TrackGatewayStartScan(gwNode.Gateway.GatewayGuid, true);
					this._deviceAddressToUse = null;
					this._networkModel.ClearGatewayCache(gwNode);

					TreeTableViewNode node = this._networkPathTreeTableView.GetViewNode(gwNode);
					node.Selected = true;
					node.ExpandAll();

					// The scan may finish synchronously; in that case EndNetworkScan is called
					// here because ScanComplete is not relied on to end it, otherwise the gateway
					// change event refreshes the tree so the pending state of the gateway shows.
					IAsyncResult result = gwNode.BeginNetworkScan(
						this.DeviceCallback, this.ScanComplete, gwNode);
					if (result.CompletedSynchronously)
					{
						gwNode.EndNetworkScan(result);
					}
					else
					{
						// force a refresh to show the spinning waiting node.
						this._networkModel.RaiseChanged(
							new TreeTableModelEventArgs
								(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
					}
					this.UpdateControlStates();
				}
				catch (GWNumRequestsException)
				{
					SystemInstances.Engine.Frame.MessageService.Error(
					   Properties.Resources.ErrorScanAlreadyInProgress);
				}
				catch (GWException exGW)
				{
					// A gateway that fails with a gateway error is removed from the model.
					SystemInstances.Engine.Frame.MessageService.Error(exGW.Message);
					this._networkModel.RemoveGateway(gwNode);
				}
				catch (Exception e)
				{
					SystemInstances.Engine.MessageService.Error(e.ToString());
				}
			}
		}

		/// <summary>
		/// This method is called when the scan is complete.
		/// </summary>
		/// <param name="asyncRes">The result of the asynchronous scan.</param>
		private void ScanComplete(IAsyncResult asyncRes)
		{
			// An asynchronous scan completes on the scan's thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new AsyncCallback(this.ScanComplete), asyncRes);
				return;
			}

			GatewayNetworkNode gwNode = null;
			this._nodeResolverInfo = null;

			try
			{
				gwNode = asyncRes.AsyncState as GatewayNetworkNode;
				if (gwNode == null)
				{
					return;
				}
				gwNode.EndNetworkScan(asyncRes);

				// The count is -1 when the gateway was never tracked and 0 when a non-network scan
				// was started, so both cases show the "no device responding" message.
				if (this.TrackGatewayGetDevicesFound(gwNode.Gateway.GatewayGuid) < 1)
				{
					SystemInstances.Engine.MessageService.Information(Properties.Resources.Info_NoDeviceResponding);
				}

				if (!(this.IsDisposed))
				{
					try
					{
						// Active node lookup failures after a scan are ignored so the tree still
						// refreshes.
						this.SetActiveNodeFromSettings();
					}
					catch { }

					this._networkModel.RaiseChanged(
						new TreeTableModelEventArgs(
						gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));

					this.UpdateControlStates();
					TreeTableViewNode node = this._networkPathTreeTableView.GetViewNode(gwNode);
					if (node != null)
					{
						node.ExpandAll();
					}
				}
			}
			catch
			{
				SystemInstances.Engine.MessageService.Error(Properties.Resources.Error_ScanCheckGwSettings);

				if ((gwNode != null) && !(this.IsDisposed))
				{
					this._networkModel.RaiseChanged(new TreeTableModelEventArgs(
						gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));

					this.UpdateControlStates();
				}
			}

			this._deviceAddressToUse = null;
		}

		/// <summary>
		/// Scans the first gateway in the network.  to be used when we know we have only one
		/// gateway in the network.
		/// </summary>
		public void TriggerActivePathWizard()
		{
			try
			{
				// Only the first root child is scanned, and only when it is a gateway that is not
				// already scanning.
				if (this._networkModel.Sentinel.ChildCount > 0)
				{
					GatewayNetworkNode gwNode =
						this._networkModel.Sentinel.GetChild(0) as GatewayNetworkNode;
					if (gwNode != null && !gwNode.NetworkScanInProgress)
					{
						this.ScanNetwork(gwNode);
					}
				}
			}
			catch (Exception e)
			{
				SystemInstances.Engine.MessageService.Error("Wizard " + Properties.Resources.Error + ": " + e.Message);
			}
		}
		#endregion

        #region Unused interface stubs

		/// <summary>Don't touch!</summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		/// <param name="tag"></param>
		public void Mark(long nPosition, int nLength, object tag)
		{
		}

        /// <summary>Don't touch!</summary>
        /// <param name="tag"></param>
		public void UnmarkAll(object tag)
		{
		}

        /// <summary>Don't touch!</summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        public void Select(long nPosition, int nLength)
		{
		}

        /// <summary>Don't touch!</summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>Don't touch!</summary>
		/// <param name="commandGuid"></param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		/// <summary>Don't touch!</summary>
		/// <param name="lPosition"></param>
		/// <param name="sOffset"></param>
		/// <param name="nLength"></param>
		public void GetSelection(out long lPosition, out Int16 sOffset, out int nLength)
		{
			lPosition = 0;
			sOffset = 0;
			nLength = 0;
		}
        #endregion
    }
}
