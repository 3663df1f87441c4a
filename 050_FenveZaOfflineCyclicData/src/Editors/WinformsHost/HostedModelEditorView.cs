using System;
using System.ComponentModel;

using System.Windows.Controls;
using System.Drawing;

using FenveZa.OfflineCyclicData.Forms;
using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Views.WinformsHost;

namespace FenveZa.OfflineCyclicData.Editors.WinformsHost
{
    internal class HostedModelEditorView : BaseEditor, _3S.ElreVia.Core.Views.IModalEditorView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HostedModelEditorView class.
        /// </summary>
        /// <param name="control">The hosted WPF control.</param>
        /// <param name="icon">The icon of the host form.</param>
        public HostedModelEditorView(UserControl control, Icon icon)
            : base(control)
        {
            InitializeComponent();

            // The host form is created even when the view is not an IModalHostedControl. It is
            // only configured, and this editor only added to it, when one is found.
            var ctrl = GetView<IModalHostedControl>();

            this._host = new ModalFormHost(ctrl);

            if (ctrl != null)
            {
                this._host.BackColor = Color.White;
                this._host.MinimizeBox = false;
                this._host.MaximizeBox = false;
                this._host.Controls.Add(this);
                this._host.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this._host.Icon = icon;
            }
        }

        #endregion

        #region Members

        private ModalFormHost _host;

        #endregion

        #region Properties

        /// <summary>
        /// Winforms host form for use as a modal dialog.
        /// </summary>
        public System.Windows.Forms.Form Form => this._host;
       
        #endregion

        #region Override Methods

        /// <summary>
        /// The base object is set first, then the hosted control gets the same handle and GUID. The
        /// title is set afterwards because FormTitle comes from the hosted control.
        /// </summary>
        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            base.SetObject(nProjectHandle, objectGuid);

            // assign model to wpf host
            var ctrl = GetView<IModalHostedControl>();

            if (ctrl != null)
            {
                ctrl.SetObject(nProjectHandle, objectGuid);
                SetHostTitle();
            }
        }

        public override void Reload()
        {
            var ctrl = GetView<IModalHostedControl>();

            // The hosted control reloads before the base editor.
            if (ctrl != null) ctrl.Reload();

            base.Reload();

        }

        public override void Save(bool bCommit)
        {
            var ctrl = GetView<IModalHostedControl>();

            if (ctrl != null)
            {
                // The hosted control saves before the base editor, with the same commit flag.
                ctrl.Save(bCommit);
            }

            base.Save(bCommit);
        }

        private void SetHostTitle()
        {
            var ctrlWpf = GetView<IModalHostedControl>();

            if (ctrlWpf != null)
            {
                _host.Text = ctrlWpf.FormTitle;
            }
        }

        #endregion

        /// <summary>
        /// Shows or hides the host form's title-bar buttons, including close.
        /// </summary>
        public void SetControlBoxVisibility(bool controlBoxVisible)
        {
            _host.ControlBox = controlBoxVisible;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HostedModelEditorView
            // 
            this.Name = "HostedModelEditorView";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
