namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;

    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;

    /// <summary>
    /// editor page class to display GT8xx specific settings.
    /// </summary>
    [TypeGuid("{398B9365-8686-4F2D-944B-CEE5C61D1293}")]
    public class GT8DrivePropertiesPage : UserControl, IConnectorEditor, IEditorPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Check box enabling the user program protection.
        /// </summary>
        private CheckBox _DupProtectionEnabledCheckBox;

        /// <summary>
        /// Label explaining the user program protection.
        /// </summary>
        private Label label1;

        /// <summary>
        /// Group box holding the drive user programming settings.
        /// </summary>
        private GroupBox groupBox1;

        /// <summary>
        /// Initializes a new instance of the GT8DrivePropertiesPage class.
        /// </summary>
        public GT8DrivePropertiesPage()
        {
            // InitializeComponent attaches PropertiesChanged to the check box, so changes are
            // written to the device from then on.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the identifier of this editor page.  This value will remain
        /// consistent across versions of the editor page control.
        /// </summary>
        /// <returns>
        /// The identifier of this editor page.
        /// </returns>
        public string PageIdentifier
        {
            get
            {
                // This identifier is a fixed literal rather than a localized resource, so it stays
                // the same in every language.
                return "GT8DriveProperties";
            }
        }

        /// <summary>
        /// Gets the name of this editor page.
        /// </summary>
        /// <value>
        /// The name of this editor page.
        /// </value>
        public string PageName
        {
            get
            {
                return Resources.DrivePropertiesPageName;
            }
        }

        /// <summary>
        /// Gets the icon representing this editor page.
        /// </summary>
        /// <value>
        /// The icon representing this editor page.
        /// </value>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the actual control displayed on the editor page.
        /// </summary>
        /// <value>
        /// The actual control displayed on the editor page.
        /// </value>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reloads the property values and fills them into the user interface controls.
        /// </summary>
        public void Reload()
        {
            var deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            // Null-conditional access: with no associated device, or no stored property yet, the
            // check box keeps its current state.
            var gt8DriveSettings = deviceObject?.MetaObject.GetProperty(GT8DriveProperty.TypeGuid) as GT8DriveProperty;

            if (gt8DriveSettings != null)
            {
                // Setting Checked raises CheckedChanged, so loading a different value writes that
                // value straight back to the device property.
                _DupProtectionEnabledCheckBox.Checked = gt8DriveSettings.DupProtectionEnabled;
            }
        }

        /// <summary>
        /// Saves the entered property values.
        /// </summary>
        /// <param name="bCommit">Save and commit values.</param>
        public void Save(bool bCommit)
        {
            // currently nothing to save except the properties
        }

        /// <summary>
        /// Gets the flag indicates if generic editor should be hidden.
        /// </summary>
        /// <value>
        /// true if [hide generic editor]; otherwise, false.
        /// </value>
        public bool HideGenericEditor
        {
            get
            {
                // Only this page is shown for the connector; the generic parameter editor is
                // hidden.
                return true;
            }
        }

        /// <summary>
        /// Gets the editor pages.
        /// </summary>
        /// <value>
        /// The editor pages.
        /// </value>
        public IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[] { this };
            }
        }

        /// <summary>
        /// Gets the parameter filter.
        /// </summary>
        /// <returns>Always null.</returns>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Gets or sets the connector id.
        /// </summary>
        /// <value>
        /// The connector id.
        /// </value>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the connector editor frame.
        /// </summary>
        /// <value>
        /// The connector editor frame.
        /// </value>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The page fills the editor frame before loading values.
            Dock = DockStyle.Fill;

            Reload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when [properties changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void PropertiesChanged(object sender, EventArgs e)
        {
            // This asks for the device with true, unlike the false in Reload, because the property
            // is modified or added below.
            var deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            if (deviceObject != null)
            {
                // Try to get the property from the object
                var gt8DriveSettings = deviceObject.MetaObject.GetProperty(GT8DriveProperty.TypeGuid) as GT8DriveProperty;
                if (gt8DriveSettings != null)
                {
                    GetSettingsFromUI(gt8DriveSettings);
                }
                else
                {
                    // It doesn't exist, so create it
                    gt8DriveSettings = new GT8DriveProperty();
                    GetSettingsFromUI(gt8DriveSettings);

                    // The property is created only when a change is first made, so devices that
                    // were never edited carry no stored setting.
                    deviceObject.MetaObject.AddProperty(gt8DriveSettings);
                }
            }
        }

        /// <summary>
        /// Copies the settings from the UI into <paramref name="gt8DriveProperty"/>.
        /// </summary>
        /// <param name="gt8DriveProperty">GT8 drive property to fill.</param>
        private void GetSettingsFromUI(GT8DriveProperty gt8DriveProperty)
        {
            if (gt8DriveProperty == null)
            {
                // Guard clause: the callers pass either a property read from the device or a new
                // instance, never null.
                throw new ArgumentNullException("gt8DriveProperty");
            }

            gt8DriveProperty.DupProtectionEnabled = _DupProtectionEnabledCheckBox.Checked;
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            _DupProtectionEnabledCheckBox = new CheckBox();
            label1 = new Label();
            groupBox1 = new GroupBox();
            groupBox1.SuspendLayout();
            SuspendLayout();

            // _DupProtectionEnabledCheckBox
            _DupProtectionEnabledCheckBox.AutoSize = true;
            _DupProtectionEnabledCheckBox.Location = new Point(342, 25);
            _DupProtectionEnabledCheckBox.Name = "_DupProtectionEnabledCheckBox";
            _DupProtectionEnabledCheckBox.Size = new Size(273, 17);
            _DupProtectionEnabledCheckBox.TabIndex = 9;
            _DupProtectionEnabledCheckBox.Text = "Enable user program intellectual property protection?";
            _DupProtectionEnabledCheckBox.UseVisualStyleBackColor = true;
            _DupProtectionEnabledCheckBox.CheckedChanged += PropertiesChanged;

            // label1
            label1.Location = new Point(17, 25);
            label1.Name = "label1";
            label1.Size = new Size(286, 48);
            label1.TabIndex = 10;
            label1.Text = "Enabling user program intellectual property protection stops a downloaded application being uploaded from the drive at a later date.\r\n";

            // groupBox1
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(_DupProtectionEnabledCheckBox);
            groupBox1.Location = new Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(623, 88);
            groupBox1.TabIndex = 10;
            groupBox1.TabStop = false;
            groupBox1.Text = "Drive User Programming";

            // GT8DrivePropertiesPage
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Name = "GT8DrivePropertiesPage";
            Size = new Size(629, 285);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
