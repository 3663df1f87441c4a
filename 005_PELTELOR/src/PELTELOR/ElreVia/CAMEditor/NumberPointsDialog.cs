using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// Number of points dialog
	/// </summary>
	public class NumberPointsDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.NumericUpDown nudValue;

		/// <summary>
		/// Create new instance of the number of points dialog.
		/// </summary>
		public NumberPointsDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Minimal number of points to enter.
		/// </summary>
		public int Min
		{
			set 
			{
				// Widen Maximum first so Minimum is never above Maximum when the new Min exceeds
				// the current range.
				nudValue.Maximum = Math.Max(nudValue.Maximum, value);
				nudValue.Minimum = value;
			}
		}
		
		/// <summary>
		/// Maximal number of points to enter.
		/// </summary>
		public int Max
		{
			set 
			{
				// Lower Minimum first so the range stays ordered when the new Max is below the
				// current Minimum.
				nudValue.Minimum = Math.Min(nudValue.Minimum, value);
				nudValue.Maximum = value;
			}
		}

		/// <summary>
		/// The number of points.
		/// </summary>
		public int Value
		{
			// The decimal is cast to int, dropping any fraction.
			get {return (int) nudValue.Value;}
			// NumericUpDown throws ArgumentOutOfRangeException for a value outside
			// Minimum..Maximum, so set Min and Max before Value.
			set {nudValue.Value = value;}
		}
	

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberPointsDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.nudValue = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			// 
			// nudValue
			// 
			resources.ApplyResources(this.nudValue, "nudValue");
			this.nudValue.Name = "nudValue";
			// 
			// NumberPointsDialog
			// 
			this.AcceptButton = this.bOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ControlBox = false;
			this.Controls.Add(this.nudValue);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NumberPointsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
