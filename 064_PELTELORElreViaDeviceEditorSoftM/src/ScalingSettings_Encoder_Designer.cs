/*
 * Builds the encoder scaling layout: text boxes for increments, both encoder-turn factors and
 * units, plus the invert check box, each wired to _ehDataChanged, with layout taken from
 * resources.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	partial class ScalingSettings_Encoder
	{
		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingSettings_Encoder));
            this.cbInvertDir = new System.Windows.Forms.CheckBox();
            this.tbUnits = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbEncoderTurns2 = new System.Windows.Forms.TextBox();
            this.tbEncoderTurns1 = new System.Windows.Forms.TextBox();
            this.tbInc = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.epUnits = new System.Windows.Forms.ErrorProvider(this.components);
            this.epEncoderTurns1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.epEncoderTurns2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.epInc = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.epUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epEncoderTurns1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epEncoderTurns2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epInc)).BeginInit();
            this.SuspendLayout();
            // 
            // cbInvertDir
            // 
            resources.ApplyResources(this.cbInvertDir, "cbInvertDir");
            this.cbInvertDir.Name = "cbInvertDir";
            this.cbInvertDir.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbUnits
            // 
            resources.ApplyResources(this.tbUnits, "tbUnits");
            this.tbUnits.Name = "tbUnits";
            this.tbUnits.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbEncoderTurns2
            // 
            resources.ApplyResources(this.tbEncoderTurns2, "tbEncoderTurns2");
            this.tbEncoderTurns2.Name = "tbEncoderTurns2";
            this.tbEncoderTurns2.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbEncoderTurns1
            // 
            resources.ApplyResources(this.tbEncoderTurns1, "tbEncoderTurns1");
            this.tbEncoderTurns1.Name = "tbEncoderTurns1";
            this.tbEncoderTurns1.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbInc
            // 
            resources.ApplyResources(this.tbInc, "tbInc");
            this.tbInc.Name = "tbInc";
            this.tbInc.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // epUnits
            // 
            this.epUnits.ContainerControl = this;
            // 
            // epEncoderTurns1
            // 
            this.epEncoderTurns1.ContainerControl = this;
            // 
            // epEncoderTurns2
            // 
            this.epEncoderTurns2.ContainerControl = this;
            // 
            // epInc
            // 
            this.epInc.ContainerControl = this;
            // 
            // ScalingSettings_Encoder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbInvertDir);
            this.Controls.Add(this.tbUnits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbEncoderTurns2);
            this.Controls.Add(this.tbEncoderTurns1);
            this.Controls.Add(this.tbInc);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(360, 76);
            this.Name = "ScalingSettings_Encoder";
            ((System.ComponentModel.ISupportInitialize)(this.epUnits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epEncoderTurns1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epEncoderTurns2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epInc)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        private CheckBox cbInvertDir;
        private TextBox tbUnits;
        private Label label2;
        private TextBox tbEncoderTurns2;
        private TextBox tbEncoderTurns1;
        private TextBox tbInc;
        private Label label1;
        /// <summary>
        /// One error provider per numeric input; epInc also receives the ratio and position-period
        /// errors.
        /// </summary>
        private ErrorProvider epUnits;
        private ErrorProvider epEncoderTurns1;
        private ErrorProvider epEncoderTurns2;
        private ErrorProvider epInc;
	}
}
