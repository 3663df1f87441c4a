/*
 * Hosts the WPF drive status view inside a WinForms editor page that the device editor frame shows
 * for a connector. The frame sets ConnectorEditorFrame and then calls Reload. Reload builds the
 * hosted view the first time, and on every call passes the frame's associated device to it when
 * the program image type is Drive. The page is its own single page, hides the generic editor,
 * gives no parameter filter and saves nothing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.ElreVia.DriveStatus.UI;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace DriveStatus
{
    public class DriveStatusPage: UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage
    {
        private System.Windows.Forms.Integration.ElementHost _eh;

        private DriveStatusWPFView _wpfView;
        private IContainer components;

        public DriveStatusPage()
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
        /// first call. The _wpfView guard makes the host and view once, so repeated reloads reuse
        /// them and add no further hosts to Controls.
        /// </summary>
        public void Reload()
        {
            if (_wpfView == null)
            {
                _eh = new System.Windows.Forms.Integration.ElementHost();
                _eh.Top = 0;
                _eh.Left = 0;
                // The host gets a fixed 800 by 350 size at the top-left corner and is not docked,
                // so it does not follow the page's size.
                _eh.Width = 800;
                _eh.Height = 350;
                _wpfView = new DriveStatusWPFView();     
                _eh.Child = _wpfView;
                this.Controls.Add(_eh);
            }
            IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (deviceObject != null)
            {
                var typeIdentifier = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject);
                // A device of any other image type leaves the view unchanged, and so does a
                // missing associated device.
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
                return "Drive Status Page";
            }
        }
        public string PageIdentifier
        {
            get
            {
                return "DriveStatus";
            }
        }

        /// <summary>
        /// components is disposed only on an explicit dispose with a non-null container, before the
        /// base control releases itself.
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
            // DriveStatusPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DriveStatusPage";
            this.Size = new System.Drawing.Size(129, 116);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
