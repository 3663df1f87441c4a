/*
 * WinForms editor page that embeds the WPF EditorControl through an ElementHost and plugs it into
 * the device editor framework. The constructor builds the host, lets the subclass create the
 * control, initializes it with the object GUID and index, and subscribes to its property changes
 * and to device updates. Property changes cache the associated device object from the connector
 * frame; Save uses that cached object to decide whether to write it back, then clears it. Saving
 * also happens before every device update and on dispose.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Objects;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.OfflineCyclicData.Objects;
    using FenveZa.OfflineCyclicData.ViewModel;

    public abstract class EditorPageBase : UserControl, IConnectorEditor, IDeviceEditor
    {
        private IDeviceObject _deviceObject;
        private ElementHost _elementHost;

        protected EditorPageBase(Guid objectGuid, int index)
            : base()
        {
            this.InitializeComponent();

            // EditorControl is only assigned by InitializeEditorControl inside
            // InitializeComponent, so this call must come after it.
            this.EditorControl.Initialize(objectGuid, index);
            this.EditorControl.PropertyChanged += editorControl_PropertyChanged;

            APEnvironment.DeviceManager.DeviceUpdating += this.DeviceManager_DeviceUpdating;

            Reload();
        }

        private void DeviceManager_DeviceUpdating(object sender, _3S.ElreVia.DeviceObject.DeviceCancelEventArgs e)
        {
            Save(true);
        }

        protected EditorControlBase EditorControl
        {
            get; set;
        }

        public virtual IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public virtual int ConnectorId { get; set; }

        public virtual Control Control => this;

        public virtual IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public virtual bool HideGenericEditor => false;

        public virtual Icon Icon => null;

        public virtual IEditorPage[] Pages => new IEditorPage[] { this };

        private void editorControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When nothing is cached and SelectedDevice changes, or whenever SelectedItem changes,
            // the device object is fetched with false; any other change re-fetches it with true
            // unless the cached object is already flagged IsToModify.
            if ((_deviceObject == null && e.PropertyName == nameof(this.EditorControl.SelectedDevice)
                || e.PropertyName == nameof(this.EditorControl.SelectedDevice.SelectedItem)))
            {
                this._deviceObject = this.ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
            }
            else if (this._deviceObject?.MetaObject.IsToModify != true)
            {
                this._deviceObject = this.ConnectorEditorFrame?.GetAssociatedDeviceObject(true);
            }
        }

        private void InitializeComponent()
        {
            this._elementHost= new ElementHost();
            this.InitializeEditorControl();
            this.SuspendLayout();
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(0, 0);
            this._elementHost.MaximumSize = new System.Drawing.Size(0, 0);
            this._elementHost.Name = "elementHost";
            this._elementHost.TabIndex = 0;
            this._elementHost.Text = "elementHost";
            this._elementHost.Child = this.EditorControl;
            this.InitializeComponentInternal();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._elementHost);
            this.Name = "EditorPage";
            this.Size = new System.Drawing.Size(689, 544);
            this.ResumeLayout(false);
        }

        protected sealed override void Dispose(bool disposing)
        {
            // Pending edits are saved before unsubscribing and before the hosted control is
            // disposed.
            Save(true);
            APEnvironment.DeviceManager.DeviceUpdating -= this.DeviceManager_DeviceUpdating;

            this.DisposeInternal(disposing);
            if (disposing && this.EditorControl != null)
            {
                this.EditorControl.PropertyChanged -= editorControl_PropertyChanged;
                (this.EditorControl as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            
        }

        protected virtual void InitializeComponentInternal()
        {
        }

        protected abstract void InitializeEditorControl();

        public abstract string PageIdentifier { get; }

        public abstract string PageName { get; }

        public virtual HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
            if (this._deviceObject != null)
            {
                try
                {
                    // The object manager write happens only if both the view model's read model
                    // and the cached device object are flagged IsToModify, while the control's own
                    // Save runs regardless. The finally clears the cache even if saving throws, so
                    // the next property change fetches the device object anew.
                    var isModified = false;
                    if (this.EditorControl != null)
                    {
                        if (this.EditorControl.SelectedDevice?.ReadModel?.MetaObject.IsToModify == true
                            && this._deviceObject.MetaObject.IsToModify)
                        {
                            isModified = true;
                        }
                    }

                    this.EditorControl.Save(bCommit);

                    if (isModified)
                    {
                        SystemInstances.ObjectMgr.SetObject(_deviceObject.MetaObject, bCommit, null);
                    }
                }
                finally
                {
                    this._deviceObject = null;
                }
            }
        }
    }
}
