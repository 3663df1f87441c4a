/*
 * Builds the drive-scaling layout: a label, the places text box whose TextChanged runs
 * _ehDataChanged, and m_epPlaces, the one error provider every check reports on.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	partial class ScalingSettings_ScalingInDrive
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingSettings_ScalingInDrive));
            this.m_lbPlaces = new System.Windows.Forms.Label();
            this.m_tbPlaces = new System.Windows.Forms.TextBox();
            this.m_epPlaces = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_epPlaces)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lbPlaces
            // 
            resources.ApplyResources(this.m_lbPlaces, "m_lbPlaces");
            this.m_lbPlaces.Name = "m_lbPlaces";
            // 
            // m_tbPlaces
            // 
            resources.ApplyResources(this.m_tbPlaces, "m_tbPlaces");
            this.m_tbPlaces.Name = "m_tbPlaces";
            this.m_tbPlaces.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // m_epPlaces
            // 
            this.m_epPlaces.ContainerControl = this;
            // 
            // ScalingSettings_ScalingInDrive
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_tbPlaces);
            this.Controls.Add(this.m_lbPlaces);
            this.Name = "ScalingSettings_ScalingInDrive";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.m_epPlaces)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        private Label m_lbPlaces;
        private TextBox m_tbPlaces;
        private ErrorProvider m_epPlaces;
	}
}
