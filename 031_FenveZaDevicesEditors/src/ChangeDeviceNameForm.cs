/*
 * Provides a modal dialog for choosing a new name for a device on the network. The caller creates
 * the form and must call Initialize with a device node before showing it. Initialize shows the
 * current name and fills the combo box with that name plus the names of root-level device objects
 * in the primary project. The OK button stores the trimmed combo text in the node's NewName, and
 * the caller reads the node back through NetworkNode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;

using _3S.ElreVia.DeviceObject;

using FenveZa.Devices.Editors.Models;


namespace FenveZa.Devices.Editors
{
	/// <summary>
	/// Dialog for changing the name of a device on the network.
	/// </summary>
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/communication_settings.htm")]
	public class ChangeDeviceNameForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set only by Initialize and null until then, so Initialize must run before the dialog is
        /// shown or OK is clicked.
        /// </summary>
        protected DeviceNetworkNode _deviceNode;
        protected System.Windows.Forms.ComboBox _deviceNameComboBox;
        protected System.Windows.Forms.Label label2;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _grpBox;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;

		protected System.Windows.Forms.Label _lbCurrentName;
		protected System.Windows.Forms.Label label1;

        #region constructor, destructor

        /// <summary>
        /// Creates a new instance of the ChangeDeviceNameForm class.
        /// </summary>
        public ChangeDeviceNameForm()
        {
            InitializeComponent();
        }

		public void Initialize(NetworkNode networkNode)
		{
            // Gateway nodes are rejected here, and the cast below throws InvalidCastException for
            // any other node that is not a DeviceNetworkNode.
            if((networkNode == null) || (networkNode is GatewayNetworkNode))
                throw new ArgumentException("networkNode");

			_deviceNode = (DeviceNetworkNode)networkNode;
			_lbCurrentName.Text = _deviceNode.Name;

            PopulateDeviceNameComboBox();
		}

        #endregion

        /// <summary>
        /// Gets the network node the dialog is initialized with
        /// </summary>
        public DeviceNetworkNode NetworkNode
		{
			get
			{
				return _deviceNode;
			}
		}

		private void PopulateDeviceNameComboBox()
		{
            // With no primary project the combo box stays empty and has no selection, not even the
            // current name.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                return;

            // The current name goes first and is selected, so pressing OK without changes sets
            // NewName to the existing name.
            _deviceNameComboBox.SelectedIndex = _deviceNameComboBox.Items.Add(_deviceNode.Name);

            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            Guid[] objectGuids = SystemInstances.ObjectMgr.GetAllObjects(handle);

            foreach (Guid objectGuid in objectGuids)
            {
                IMetaObjectStub objectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                if(typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
                {
                    try
                    {
                        IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid);

                        // Climbs the parent chain until an IDeviceObject is reached or an object
                        // with no parent stops the walk.
                        while (!(metaObject.Object is IDeviceObject))
                        {
                            if (metaObject.ParentObjectGuid == Guid.Empty)
                                break;
                            metaObject = SystemInstances.ObjectMgr.GetObjectToRead(handle, metaObject.ParentObjectGuid);

                            // This return ends the whole population, so any objects later in the
                            // list are not added.
                            if (metaObject == null)
                                return;
                        }

                        // Only objects without a parent are offered, which leaves out nested
                        // devices.
                        if (metaObject.ParentObjectGuid == Guid.Empty)
                        {
                            // Long names are cut to their first 64 characters, so a 70-character
                            // name is listed as its first 64.
                            if (metaObject.Name.Length > 64)
                                _deviceNameComboBox.Items.Add(metaObject.Name.Substring(0, 64));
                            else
                                _deviceNameComboBox.Items.Add(metaObject.Name);
                        }


                    }
                    catch (Exception)
                    {
                    }
                }
            }

		}

		private void _okButton_Click(object sender, System.EventArgs e)
		{
			// Reads the combo text whether it was picked or typed. An all-blank entry becomes an
			// empty string. The button's DialogResult closes the dialog with OK.
			_deviceNode.NewName = _deviceNameComboBox.Text.Trim();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDeviceNameForm));
			this._deviceNameComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._grpBox = new System.Windows.Forms.GroupBox();
			this._lbCurrentName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._grpBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _deviceNameComboBox
			// 
			this._deviceNameComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._deviceNameComboBox, "_deviceNameComboBox");
			this._deviceNameComboBox.Name = "_deviceNameComboBox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _grpBox
			// 
			this._grpBox.Controls.Add(this._lbCurrentName);
			this._grpBox.Controls.Add(this.label1);
			this._grpBox.Controls.Add(this._deviceNameComboBox);
			this._grpBox.Controls.Add(this.label2);
			resources.ApplyResources(this._grpBox, "_grpBox");
			this._grpBox.Name = "_grpBox";
			this._grpBox.TabStop = false;
			// 
			// _lbCurrentName
			// 
			resources.ApplyResources(this._lbCurrentName, "_lbCurrentName");
			this._lbCurrentName.Name = "_lbCurrentName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// ChangeDeviceNameForm
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._grpBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeDeviceNameForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._grpBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
