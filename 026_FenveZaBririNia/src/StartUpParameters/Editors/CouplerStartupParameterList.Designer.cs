namespace FenveZa.BririNia.StartUpParameters.Editors
{
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Views;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Integration;
	using FenveZa.BririNia.Properties;
	using FenveZa.MachineControlStudio.Common.ExtensionMethods;

	[TypeGuid("{440C4EF2-9438-4331-ADCF-5F55431EACFE}")]
    public class CouplerStartupParameterList : UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage, IEditorPageAppearance
    {
        private ElementHost _eh;
        private CouplerStartParameterListControl _wpfView;
        private bool _loaded;
        private IContainer components;

        public CouplerStartupParameterList(IConnector connector)
		{
			this._wpfView = new CouplerStartParameterListControl(this, connector);
			this.InitializeComponent();
		}

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            var frame = GetFrame();
            if (frame != null)
            {
	            frame.ActiveViewChanged += OnActiveViewChanged;

	            if (Equals(ConnectorEditorFrame, frame.ActiveView))
                {
		            Reload();
	            }
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            var frame = GetFrame();
            if (frame != null)
            {
	            frame.ActiveViewChanged -= OnActiveViewChanged;
            }
        }

        private void OnActiveViewChanged(object sender, EventArgs e)
        {
            var frame = GetFrame();
            if (frame != null && Equals(ConnectorEditorFrame, frame.ActiveView))
            {
	            Reload();
            }
        }

        private static IFrame15 GetFrame()
        {
            return SystemInstances.Engine.Frame as IFrame15;
        }

		public void Reload()
		{
			if (this._wpfView != null)
			{
				if (!this._loaded)
				{
					Padding = new Padding(1);
					this._eh = new ElementHost()
					{
						Dock = DockStyle.Fill,
						Child = _wpfView
					};
					this.Controls.Add(this._eh);
					this.Dock = DockStyle.Fill;
					this._loaded = true;
				}

				this._wpfView.Reload();
			}
		}

		public void Save(bool bCommit)
		{
			this._wpfView?.Save(bCommit);
		}

		public bool HideGenericEditor
        {
            get
            {
                return false;
            }
		}

		public IEditorPage[] Pages
		{
			get
			{
				return new IEditorPage[] { this };
			}
		}

		public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		public int ConnectorId { get; set; }

		public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		public string PageName
		{
			get
			{
				return "Coupler Configuration";
			}
		}

		public Icon Icon
		{
			get
			{
				return Resources.StartListIcon.ToIcon();
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public string PageIdentifier
		{
			get
			{
				return "CTCouplerStartupParameterList";
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			// CouplerStartupParameterList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CouplerStartupParameterList";
			this.Size = new System.Drawing.Size(512, 434);
			this.ResumeLayout(false);
		}

        #endregion
    }
}
