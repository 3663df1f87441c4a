namespace FenveZa.BririNia.StartUpParameters.Editors
{
	using FenveZa.BririNia.Properties;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Views;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using System.Windows.Forms.Integration;
	using FenveZa.MachineControlStudio.Common.ExtensionMethods;

	[TypeGuid("{78A7A8A1-096E-426E-B8C3-DEE590A64DF4}")]
	public class UserStartupParameterList : UserControl, IConnectorEditor, IBaseDeviceEditor, IEditorPage, IEditorPageAppearance
	{
        private ElementHost _eh;
        private UserStartParameterListControl _wpfView;
        private bool _loaded;
        private IContainer components;

        public UserStartupParameterList(IConnector connector)
		{
			this._wpfView = new UserStartParameterListControl(this, connector);
			this.InitializeComponent();
		}

        protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			var frame = UserStartupParameterList.GetFrame();
		    if (frame != null)
		    {
				frame.ActiveViewChanged += OnActiveViewChanged;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			var frame = UserStartupParameterList.GetFrame();
		    if (frame != null)
		    {
				frame.ActiveViewChanged -= OnActiveViewChanged;
			}
		}

		private void OnActiveViewChanged(object sender, EventArgs e)
		{
			var frame = UserStartupParameterList.GetFrame();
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
						Child = this._wpfView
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
				return "User Startup Parameters";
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
				return "CTUserStartupParameterList";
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
			// UserStartupParameterList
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
