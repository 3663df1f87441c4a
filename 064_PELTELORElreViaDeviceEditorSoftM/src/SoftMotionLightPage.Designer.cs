using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	internal partial class SoftMotionLightPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Init/Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftMotionLightPage));
			this.gbGeneralSettings = new System.Windows.Forms.GroupBox();
			this.gbRotarySettings = new System.Windows.Forms.GroupBox();
			this.lbModuloValue = new System.Windows.Forms.Label();
			this.tbPositionPeriod = new System.Windows.Forms.TextBox();
			this.rbLinear = new System.Windows.Forms.RadioButton();
			this.rbRotary = new System.Windows.Forms.RadioButton();
			this.gbScaling = new System.Windows.Forms.GroupBox();
			this.m_scalingSettings = new ScalingSettings_Full();
			this.gbMapping = new System.Windows.Forms.GroupBox();
			this.m_mappingControl = new MappingControl();
			this.gbVelocityRamp = new System.Windows.Forms.GroupBox();
			this.rbVelSin2 = new System.Windows.Forms.RadioButton();
			this.rbVelTrapez = new System.Windows.Forms.RadioButton();
			this.m_gpOnline = new System.Windows.Forms.GroupBox();
			this.m_onlineControl = new OnlineControlSML();
			this.epPositionPeriod = new System.Windows.Forms.ErrorProvider(this.components);
			this.gbGeneralSettings.SuspendLayout();
			this.gbRotarySettings.SuspendLayout();
			this.gbScaling.SuspendLayout();
			this.gbMapping.SuspendLayout();
			this.gbVelocityRamp.SuspendLayout();
			this.m_gpOnline.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).BeginInit();
			this.SuspendLayout();
			// 
			// gbGeneralSettings
			// 
			this.gbGeneralSettings.Controls.Add(this.gbRotarySettings);
			this.gbGeneralSettings.Controls.Add(this.rbLinear);
			this.gbGeneralSettings.Controls.Add(this.rbRotary);
			resources.ApplyResources(this.gbGeneralSettings, "gbGeneralSettings");
			this.gbGeneralSettings.Name = "gbGeneralSettings";
			this.gbGeneralSettings.TabStop = false;
			// 
			// gbRotarySettings
			// 
			this.gbRotarySettings.Controls.Add(this.lbModuloValue);
			this.gbRotarySettings.Controls.Add(this.tbPositionPeriod);
			resources.ApplyResources(this.gbRotarySettings, "gbRotarySettings");
			this.gbRotarySettings.Name = "gbRotarySettings";
			this.gbRotarySettings.TabStop = false;
			// 
			// lbModuloValue
			// 
			resources.ApplyResources(this.lbModuloValue, "lbModuloValue");
			this.lbModuloValue.Name = "lbModuloValue";
			// 
			// tbPositionPeriod
			// 
			this.epPositionPeriod.SetIconAlignment(this.tbPositionPeriod, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbPositionPeriod.IconAlignment"))));
			resources.ApplyResources(this.tbPositionPeriod, "tbPositionPeriod");
			this.tbPositionPeriod.Name = "tbPositionPeriod";
			this.tbPositionPeriod.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbLinear
			// 
			resources.ApplyResources(this.rbLinear, "rbLinear");
			this.rbLinear.Name = "rbLinear";
			this.rbLinear.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbRotary
			// 
			resources.ApplyResources(this.rbRotary, "rbRotary");
			this.rbRotary.Name = "rbRotary";
			this.rbRotary.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// gbScaling
			// 
			resources.ApplyResources(this.gbScaling, "gbScaling");
			this.gbScaling.Controls.Add(this.m_scalingSettings);
			this.gbScaling.Name = "gbScaling";
			this.gbScaling.TabStop = false;
			// 
			// m_scalingSettings
			// 
			resources.ApplyResources(this.m_scalingSettings, "m_scalingSettings");
			this.m_scalingSettings.Name = "m_scalingSettings";
			// 
			// gbMapping
			// 
			resources.ApplyResources(this.gbMapping, "gbMapping");
			this.gbMapping.Controls.Add(this.m_mappingControl);
			this.gbMapping.Name = "gbMapping";
			this.gbMapping.TabStop = false;
			// 
			// m_mappingControl
			// 
			resources.ApplyResources(this.m_mappingControl, "m_mappingControl");
			this.m_mappingControl.Name = "m_mappingControl";
			// 
			// gbVelocityRamp
			// 
			resources.ApplyResources(this.gbVelocityRamp, "gbVelocityRamp");
			this.gbVelocityRamp.Controls.Add(this.rbVelSin2);
			this.gbVelocityRamp.Controls.Add(this.rbVelTrapez);
			this.gbVelocityRamp.Name = "gbVelocityRamp";
			this.gbVelocityRamp.TabStop = false;
			// 
			// rbVelSin2
			// 
			resources.ApplyResources(this.rbVelSin2, "rbVelSin2");
			this.rbVelSin2.Name = "rbVelSin2";
			this.rbVelSin2.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbVelTrapez
			// 
			resources.ApplyResources(this.rbVelTrapez, "rbVelTrapez");
			this.rbVelTrapez.Name = "rbVelTrapez";
			this.rbVelTrapez.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// m_gpOnline
			// 
			resources.ApplyResources(this.m_gpOnline, "m_gpOnline");
			this.m_gpOnline.Controls.Add(this.m_onlineControl);
			this.m_gpOnline.Name = "m_gpOnline";
			this.m_gpOnline.TabStop = false;
			// 
			// m_onlineControl
			// 
			resources.ApplyResources(this.m_onlineControl, "m_onlineControl");
			this.m_onlineControl.Name = "m_onlineControl";
			// 
			// epPositionPeriod
			// 
			this.epPositionPeriod.ContainerControl = this;
			// 
			// SoftMotionLightPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.m_gpOnline);
			this.Controls.Add(this.gbVelocityRamp);
			this.Controls.Add(this.gbMapping);
			this.Controls.Add(this.gbScaling);
			this.Controls.Add(this.gbGeneralSettings);
			resources.ApplyResources(this, "$this");
			this.MinimumSize = new System.Drawing.Size(700, 470);
			this.Name = "SoftMotionLightPage";
			this.gbGeneralSettings.ResumeLayout(false);
			this.gbRotarySettings.ResumeLayout(false);
			this.gbRotarySettings.PerformLayout();
			this.gbScaling.ResumeLayout(false);
			this.gbMapping.ResumeLayout(false);
			this.gbVelocityRamp.ResumeLayout(false);
			this.m_gpOnline.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private GroupBox gbGeneralSettings;
		private RadioButton rbLinear;
		private RadioButton rbRotary;
		private GroupBox gbRotarySettings;
		private Label lbModuloValue;
		private TextBox tbPositionPeriod;
		private GroupBox gbScaling;
		private GroupBox gbMapping;
		private GroupBox gbVelocityRamp;
		private RadioButton rbVelSin2;
		private RadioButton rbVelTrapez;
		private GroupBox m_gpOnline;
		private ErrorProvider epPositionPeriod;
		private ScalingSettings_Full m_scalingSettings;
		private MappingControl m_mappingControl;
		private OnlineControlSML m_onlineControl;
	}
}
