/*
 * Builds the linear scaling layout: Inc and Units text boxes and the invert check box, all wired
 * to _ehDataChanged, plus three error providers bound to this control.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	partial class ScalingSettings_Linear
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingSettings_Linear));
            this.cbInvertDir = new System.Windows.Forms.CheckBox();
            this.tbUnits = new System.Windows.Forms.TextBox();
            this.tbInc = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.epInvalidValues = new System.Windows.Forms.ErrorProvider(this.components);
            this.epInc = new System.Windows.Forms.ErrorProvider(this.components);
            this.epUnits = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.epInvalidValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epInc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epUnits)).BeginInit();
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
            // epInvalidValues
            // 
            this.epInvalidValues.ContainerControl = this;
            // 
            // epInc
            // 
            this.epInc.ContainerControl = this;
            // 
            // epUnits
            // 
            this.epUnits.ContainerControl = this;
            // 
            // ScalingSettings_Linear
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbInvertDir);
            this.Controls.Add(this.tbUnits);
            this.Controls.Add(this.tbInc);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "ScalingSettings_Linear";
            ((System.ComponentModel.ISupportInitialize)(this.epInvalidValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epInc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epUnits)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        private CheckBox cbInvertDir;
        private TextBox tbUnits;
        private TextBox tbInc;
        private Label label1;
        /// <summary>
        /// Carries the ratio and position-period errors for tbInc, apart from epInc.
        /// </summary>
        private ErrorProvider epInvalidValues;
        private ErrorProvider epInc;
        private ErrorProvider epUnits;
	}
}
