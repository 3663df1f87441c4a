/*
 * Shows a wait window without a control box, with a spinner animated by cycling eight bitmaps
 * built once from icon resources. The timer is enabled in InitializeComponent and shows the next
 * frame every 125 ms, so one full turn takes one second. A constructor flag chooses which of two
 * text labels is visible.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Properties;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// Summary description for PleaseWaitForm.
	/// </summary>
	public class PleaseWaitForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The static constructor builds the frames once for all instances by converting each Spin
		/// icon handle to a bitmap; the array order is the animation order.
		/// </summary>
		static PleaseWaitForm()
		{
			ResourceManager resources = new ResourceManager(typeof(PleaseWaitForm));
            				
			IMAGES = new Image[8]; 
			IMAGES[0] = Bitmap.FromHicon(Resources.Spin0.Handle);
			IMAGES[1] = Bitmap.FromHicon(Resources.Spin1.Handle);
			IMAGES[2] = Bitmap.FromHicon(Resources.Spin2.Handle);
			IMAGES[3] = Bitmap.FromHicon(Resources.Spin3.Handle);
			IMAGES[4] = Bitmap.FromHicon(Resources.Spin4.Handle);
			IMAGES[5] = Bitmap.FromHicon(Resources.Spin5.Handle);
			IMAGES[6] = Bitmap.FromHicon(Resources.Spin6.Handle);
			IMAGES[7] = Bitmap.FromHicon(Resources.Spin7.Handle);
		} 
		
		
		private static System.Drawing.Icon LoadIcon(System.Type assemblyType, string stIconName)
		{
			Icon icon = null;
			Assembly assembly = Assembly.GetAssembly(assemblyType);
			
			Stream stream = assembly.GetManifestResourceStream(stIconName);
			try {
				icon = new Icon(stream);
			}
			finally {}
			
			return icon;
		}
			
		
		
		/// <summary>
		/// Eight frames shared by every instance; _nImage is this form's own index into them.
		/// </summary>
		private static readonly Image[] IMAGES;
		private int _nImage; 
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Label _label1;
		private System.Windows.Forms.Label _label2;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Timer _timer;
		internal System.Windows.Forms.Label _labelDI;

		/// <summary>
		/// Chains to the flag constructor with false, which shows the default label.
		/// </summary>
		public PleaseWaitForm() : this(false)
		{
		}
		
		public PleaseWaitForm(bool completingDeferredInstall = false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Exactly one of the two labels is visible: _labelDI when completing a deferred
			// install, _label1 otherwise.
			this._labelDI.Visible = completingDeferredInstall;
			this._label1.Visible = !completingDeferredInstall;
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
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PleaseWaitForm));
			this._label1 = new System.Windows.Forms.Label();
			this._label2 = new System.Windows.Forms.Label();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._labelDI = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _label1
			// 
			resources.ApplyResources(this._label1, "_label1");
			this._label1.Name = "_label1";
			// 
			// _label2
			// 
			resources.ApplyResources(this._label2, "_label2");
			this._label2.Name = "_label2";
			// 
			// _pictureBox
			// 
			this._pictureBox.Image = global::FenveZa.MachineControlStudio.Properties.Resources.MCStudioSmall1;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = 125;
			this._timer.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// _labelDI
			// 
			resources.ApplyResources(this._labelDI, "_labelDI");
			this._labelDI.Name = "_labelDI";
			// 
			// PleaseWaitForm
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.ControlBox = false;
			this.Controls.Add(this._labelDI);
			this.Controls.Add(this._pictureBox);
			this.Controls.Add(this._label2);
			this.Controls.Add(this._label1);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PleaseWaitForm";
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		private void OnTimerTick(object sender, EventArgs e)
		{
			// The modulo wraps the index from 7 back to 0, so the frames repeat for as long as the
			// timer runs.
			_pictureBox.Image = IMAGES[_nImage];
			_nImage = (_nImage+1) % IMAGES.Length;
		}
	}
}
