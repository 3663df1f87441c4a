using System;
using System.Drawing;
using System.Windows.Forms;
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject {
    public class AddObjectNoListDialog : Form, _3S.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        #region Member variables
        private _3S.ElreVia.Core.Objects.ISVNode _selectedSvNode;
        private Guid _selectedNonFolderParentObjectGuid;
        private _3S.ElreVia.Core.Objects.IObjectFactory _objectFactory;

        private Guid _objectGuid = Guid.Empty;
        private bool _bCompletelyInitialized = false;
        private bool _isCtWizardPage = false;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _openButton;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _descriptionLabel;
        private Label _divider;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label label1;
        private System.Windows.Forms.Panel _wizardPanel;
        #endregion

        public AddObjectNoListDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the <see cref="Guid"/> of the <i>ElreVia</i> object that has been added to the project during last <i>accept</i> operation.
        /// </summary>
        /// <value>The <see cref="Guid"/> of the <i>ElreVia</i> object that has been added to the project during last <i>accept</i> operation or <see cref="Guid.Empty"/> if the last operation failed.</value>
        internal Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        internal bool CompletelyInitialized
        {
            get { return _bCompletelyInitialized; }
        }

        internal void Initialize(_3S.ElreVia.Core.Objects.ISVNode selectedSvNode, _3S.ElreVia.Core.Objects.IObjectFactory objectFactory)
        {
            this._selectedSvNode = selectedSvNode;
            this._objectFactory = objectFactory;
        }

        #region IHasAssociatedOnlineHelpTopic Members
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Show context sensitive help of the current wizard page (if any)
            _3S.ElreVia.Core.OnlineHelp.IOnlineHelpService onlineHelpService = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.OnlineHelp.IOnlineHelpService>(MachineControlStudio.Common.Guids.ObjectGuids.Elrevia.OnlineHelpService);
            if (_wizardPanel.Controls.Count > 0 && onlineHelpService.HasContextSensitiveHelp(_wizardPanel.Controls[0], true))
            {
                // Show context sensitive help
                onlineHelpService.ShowContextSensitiveHelp(_wizardPanel.Controls[0]);

                // We won't show an own help topic
                return null;
            }
            else
            {
                // return the help topic associated to this Dialog
                return "core.ObjectCommands.Objects.chm::/add_object.htm";
            }
        }
        #endregion

        #region Overrides
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (_objectFactory == null)
            {
                throw new System.InvalidOperationException("This control has not been initialized yet.");
            }

            Text = string.Format(_3S.ElreVia.Core.SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "AddXXX"), _objectFactory.Name);
            _descriptionLabel.Text = _objectFactory.Description;

            // Assign object icon
            Icon iconLarge = null;
            Icon iconSmall = null;
            try
            {
                iconLarge = _objectFactory.LargeIcon;
            }
            catch
            {
            }
            try
            {
                iconSmall = _objectFactory.SmallIcon;
            }
            catch
            {
            }
            _pictureBox.Image = (iconLarge != null ? System.Drawing.Bitmap.FromHicon(iconLarge.Handle) : (iconSmall != null ? System.Drawing.Bitmap.FromHicon(iconSmall.Handle) : null));

            // Check if any folder above or the selected node itself is the homing folder of the factory
            DeriveParentObjectGuid();

            // Create wizard page of the factory and add it to WizardPanel
            Control wizard = GetWizardPage();
            _wizardPanel.Controls.Add(wizard);
            int deltaHeight = wizard.Height - _wizardPanel.Height;
            if (deltaHeight > 0)
            {
                // show wizard page completely
                Height += deltaHeight;
                _wizardPanel.Height += deltaHeight;
                flowLayoutPanel1.Location = new Point(flowLayoutPanel1.Location.X, flowLayoutPanel1.Location.Y + deltaHeight);
                label1.Location = new Point(label1.Location.X, label1.Location.Y + deltaHeight);
            }

            // Determine unique object name
            string objectName = _objectFactory.ObjectBaseName ?? _objectFactory.Name;
            Guid conflictingObjectGuid = Guid.Empty;
            _objectFactory.ObjectNameControl.Text = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUniqueName(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, _selectedNonFolderParentObjectGuid, _objectFactory.Namespace, objectName, out conflictingObjectGuid);
            
            if (wizard is ICTAddObjectWizard)
            {
                _isCtWizardPage = true;
                (wizard as ICTAddObjectWizard).UserEntryCompleted += OnCTAddObjectWizardUserEntryCompleted;
            }

            // check if the wizard has any more special instructions about the dialog button
            if (wizard is IAddObjectWizardButtonModifier)
            {
                _openButton.Visible = (wizard as IAddObjectWizardButtonModifier).ShowAcceptButton;
                _cancelButton.Visible = (wizard as IAddObjectWizardButtonModifier).ShowCancelButton;
                if (_openButton.Visible && !string.IsNullOrEmpty((wizard as IAddObjectWizardButtonModifier).AcceptButtonText))
                {
                    _openButton.Text = (wizard as IAddObjectWizardButtonModifier).AcceptButtonText;
                }
                if (_cancelButton.Visible && !string.IsNullOrEmpty((wizard as IAddObjectWizardButtonModifier).CancelButtonText))
                {
                    _cancelButton.Text = (wizard as IAddObjectWizardButtonModifier).CancelButtonText;
                }
            }
        }

        private Control GetWizardPage()
        {
            if (_objectFactory is _3S.ElreVia.Core.Objects.IObjectFactory3)
            {
                _3S.ElreVia.Core.Objects.IObjectFactory3 objectFactory3 = _objectFactory as _3S.ElreVia.Core.Objects.IObjectFactory3;
                return objectFactory3.GetWizardPage(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, _selectedNonFolderParentObjectGuid);
            }
            else
            {
                return _objectFactory.WizardPage;
            }
        }

        private void DeriveParentObjectGuid()
        {
            // Check if any folder above or the selected node itself is the homing folder of the factory ...
            _selectedNonFolderParentObjectGuid = Guid.Empty;
            _3S.ElreVia.Core.Objects.ISVNode svNode = _selectedSvNode;
            while (svNode != null && svNode.IsFolder)
            {
                svNode = svNode.Parent;
            }
            if (svNode != null)
            {
                _selectedNonFolderParentObjectGuid = svNode.ObjectGuid;
            }
        }

        private void DoAddObject()
        {
            try
            {
                // Validate object name
                string objectName = _objectFactory.ObjectNameControl.Text;
                objectName = (objectName == null ? string.Empty : objectName.Trim());
                if (objectName.Length == 0)
                {
                    string msg = _3S.ElreVia.Core.SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "EmptyObjectName");
                    _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(msg);
                    DialogResult = DialogResult.None;
                    _objectFactory.ObjectNameControl.Focus();
                    return;
                }

                // Check if object name is unique
                _3S.ElreVia.Core.IProject primaryProject = _3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject;
                Guid conflictingObjectGuid = Guid.Empty;
                string newObjectName = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUniqueName(primaryProject.Handle, _selectedNonFolderParentObjectGuid, _objectFactory.Namespace, objectName, out conflictingObjectGuid);
                if (string.Compare(objectName, newObjectName, System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    string msg = _3S.ElreVia.Core.SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ObjectAlreadyExists");
                    _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(msg);
                    DialogResult = DialogResult.None;
                    _objectFactory.ObjectNameControl.Focus();
                    return;
                }

                if (_wizardPanel.Controls.Count > 0)
                {
                    string failureReason = null;
                    Control controlToFocus = null;
                    if (_wizardPanel.Controls[0] is _3S.ElreVia.Core.Views.IValidateableControl)
                    {
                        if (!(_wizardPanel.Controls[0] as _3S.ElreVia.Core.Views.IValidateableControl).Validate(ref failureReason, ref controlToFocus))
                        {
                            _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(failureReason);
                            DialogResult = DialogResult.None;
                            if (controlToFocus != null)
                            {
                                controlToFocus.Focus();
                            }
                            else
                            {
                                _wizardPanel.Focus();
                            }
                            return;
                        }
                    }
                    if ((_wizardPanel.Controls[0] is _3S.ElreVia.Core.Views.ICompletingWizardPage) && (_wizardPanel.Controls[0] as _3S.ElreVia.Core.Views.ICompletingWizardPage).IsCompletelyConfigured())
                    {
                        _bCompletelyInitialized = true;
                    }
                }
                // Create new object of the specified type
                _3S.ElreVia.Core.Objects.IObject newObject = _objectFactory.Create();
                if (newObject == null)
                {
                    string msg = _3S.ElreVia.Core.SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCreationFailed");
                    _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(msg);
                    DialogResult = DialogResult.None;
                    _wizardPanel.Focus();
                    return;
                }

                // Check new object name
                if (!newObject.CheckName(objectName))
                {
                    string msg = (string.Format(_3S.ElreVia.Core.SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "InvalidObjectName"), objectName));
                    _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(msg);
                    DialogResult = DialogResult.None;
                    _objectFactory.ObjectNameControl.Focus();
                    return;
                }

                // Add object to parent object
                _3S.ElreVia.Core.Objects.IUndoManager undoManager = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUndoManager(primaryProject.Handle);
                try
                {
                    undoManager.BeginCompoundAction(string.Empty);

                    if (_selectedSvNode == null)
                    {
                        _objectGuid = _3S.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(primaryProject.Handle, System.Guid.Empty, Guid.NewGuid(), newObject, objectName, -1);
                    }
                    else
                    {
                        _objectGuid = System.Guid.NewGuid();
                        _selectedSvNode.AddObject(_objectGuid, newObject, objectName, -1);
                    }

                    _objectFactory.ObjectCreated(primaryProject.Handle, _objectGuid);
                }
                finally
                {
                    undoManager.EndCompoundAction();
                }
            }
            // The user cancelled?
            catch (_3S.ElreVia.Core.Objects.SilentOperationCancelledException)
            {
                _objectGuid = System.Guid.Empty;
            }
            // Inform the user about failure
            catch (System.Exception ex)
            {
                _objectGuid = System.Guid.Empty;
                _3S.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }
        #endregion
        #region Eventhandlers

        private void OnCTAddObjectWizardUserEntryCompleted(object sender, EventArgs e)
        {
            Control wizard = GetWizardPage();
            if (wizard is ICTAddObjectWizard)
            {
                (wizard as ICTAddObjectWizard).UserEntryCompleted -= OnCTAddObjectWizardUserEntryCompleted;
            }

            DialogResult = DialogResult.OK;
            DoAddObject();
            Close();
        }

        private void OnOpenButtonClick(object sender, System.EventArgs e)
        {
            // Raised by the user pressing the OK button of the dialog: Check if we really want to add this object... 
            // Not needed for CTWizard, actions are already confirmed by the user
            if (_isCtWizardPage)
            {
                Control wizardPage = GetWizardPage();
                if (_objectFactory != null && wizardPage != null && wizardPage is ICTAddObjectWizard)
                {
                    ICTAddObjectWizard ctWizard = (wizardPage as ICTAddObjectWizard);
                    if (!ctWizard.CanClose)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        ctWizard.UserEntryCompleted -= OnCTAddObjectWizardUserEntryCompleted;
                    }
                }
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                _openButton.Enabled = _cancelButton.Enabled = false;
                DoAddObject();
            }
            finally
            {
                _openButton.Enabled = _cancelButton.Enabled = true;
                Cursor = Cursors.Default;
            }
        }
        #endregion

        #region Designer Code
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddObjectNoListDialog));
            System.Windows.Forms.Panel panel1;
            this._cancelButton = new System.Windows.Forms.Button();
            this._openButton = new System.Windows.Forms.Button();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._wizardPanel = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _openButton
            // 
            resources.ApplyResources(this._openButton, "_openButton");
            this._openButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._openButton.Name = "_openButton";
            this._openButton.UseVisualStyleBackColor = true;
            this._openButton.Click += new System.EventHandler(this.OnOpenButtonClick);
            // 
            // _pictureBox
            // 
            this._pictureBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._openButton);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _wizardPanel
            // 
            resources.ApplyResources(this._wizardPanel, "_wizardPanel");
            this._wizardPanel.Name = "_wizardPanel";
            // 
            // AddObjectNoListDialog
            // 
            this.AcceptButton = this._openButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._descriptionLabel);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._wizardPanel);
            this.Controls.Add(panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddObjectNoListDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
