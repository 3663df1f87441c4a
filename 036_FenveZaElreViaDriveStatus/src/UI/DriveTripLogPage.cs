/*
 * Hosts the WPF trip log view in a WinForms editor page that fills its container and takes part in
 * online mode. As with the status page, the frame sets ConnectorEditorFrame before it calls
 * Reload. Reload builds the hosted view once and hands the associated device to it only when the
 * program image type is Drive. The page is its own single editor page, hides the generic editor,
 * has no parameter filter, and ignores both Save and the IsOnline value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.ElreVia.DriveStatus.UI;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.ElreVia.DriveStatus.UI
{
    public class DriveTripLogPage : UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage, IEditorPageAppearance2
    {
        private System.Windows.Forms.Integration.ElementHost _eh;
        
        private DriveTripLogView _wpfView;
        private IContainer components;

        public DriveTripLogPage()
        {
            InitializeComponent();
        }
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        public int ConnectorId { get; set; }
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // Each read builds a new one-element array holding this page.
                return new IEditorPage[] { this };
            }
        }

        /// <summary>
        /// ConnectorEditorFrame is dereferenced without a null check, so it must be set before the
        /// first call.
        /// </summary>
        public void Reload()
        {
            // _wpfView guards the one-time setup, so repeated reloads add no further hosts to
            // Controls.
            if (_wpfView == null)
            {
                _wpfView = new DriveTripLogView();

                // The one-pixel padding leaves a thin border around the docked host, which fills
                // the rest of the page. The page itself docks to fill its parent.
                this.Padding = new Padding(1);
                _eh = new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Fill, Child = _wpfView };
                this.Controls.Add(_eh);
                this.Dock = DockStyle.Fill;
            }
            IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (deviceObject != null)
            {
                var typeIdentifier = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject);
                // A non-drive device or a missing device leaves the view untouched, so it keeps
                // any device it already has.
                if (typeIdentifier == CTProgramImageType.Drive)
                {
                    _wpfView.SetDeviceObject(deviceObject);
                }
            }
        }

        public void Save(bool bCommit)
        {
        }

        public Control Control
        {
            get { return this; }
        }
        public Icon Icon
        {
            get
            {
                return null;
            }
        }
        public string PageName
        {
            get
            {
                return "Trip Log";
            }
        }
        public string PageIdentifier
        {
            get
            {
                return "DriveTripLog";
            }
        }
        /// <summary>
        /// Reports that this page has an online mode, which is what the online-mode members below
        /// serve.
        /// </summary>
        public bool HasOnlineMode
        {
            get { return true; }
        }

        // The page only shows the drive's trips and its buttons act on the drive: nothing is locked
        // while online.
        public System.Collections.Generic.IList<Control> OnlineModeExcludeList => new Control[0];

        public bool IsOnline
        {
            // The online state passed in is dropped; the hosted view follows login through its own
            // application events instead.
            set { }
        }

        /// <summary>
        /// components is disposed only when disposing and when the container exists; then the base
        /// control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DriveTripLogPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DriveTripLogPage";
            this.Size = new System.Drawing.Size(159, 176);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
