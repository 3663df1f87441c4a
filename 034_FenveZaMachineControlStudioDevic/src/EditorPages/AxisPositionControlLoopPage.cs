/*
 * Shows four position-control-loop parameters as spinners over a diagram and binds them both ways
 * to a PositionControlLoopParameterModel. Register must run first: it creates the model,
 * subscribes to its PropertyChanged, wraps the model in an UpdateHandler, fetches the connector,
 * sets up the spinners and fills the page. A spinner's ValueChanged writes its rounded value into
 * the model. The model's PropertyChanged then re-applies only the control tied to that property
 * name. Reload and Save pass straight to the UpdateHandler, and Unregister disposes it and
 * detaches the handler.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties;
using System.ComponentModel;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    public class AxisPositionControlLoopPage : UserControl, IAxisEditorPage
    {
        /// <summary>
        /// Fetched in Register and handed to every SetupSpinner call, including the later re-setup
        /// of the speed clamp spinner.
        /// </summary>
        private IConnector _connector;
        private PositionControlLoopParameterModel _configModel;
        /// <summary>
        /// Null until Register runs, so calling Reload, Save or Unregister first throws a
        /// NullReferenceException.
        /// </summary>
        private UpdateHandler _updateHandler;

        public AxisPositionControlLoopPage()
        {
            InitializeComponent();
        }

        public Control Control => this;
        public System.Drawing.Icon Icon => null;

        public string PageIdentifier => "AxisPositionControlLoop";

        public string PageName => "Position Control Loop";

        /// <summary>
        /// Forwards the changed property's name, so only the matching spinner or label is rewritten
        /// instead of the whole page.
        /// </summary>
        private void _configModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyValuesToUi(e.PropertyName);
        }

        private void expandableGroupBoxPositionControlLoop_Scroll(object sender, ScrollEventArgs e)
        {
            this.expandableGroupBoxPositionControlLoop.Refresh();
        }

        /// <summary>
        /// These handlers also fire when ApplyValuesToUi sets a spinner, which writes the same
        /// rounded value back into the model.
        /// </summary>
        private void numericUpDownPositionControlGain_ValueChanged(object sender, EventArgs e)
        {
            _configModel.PositionControlLoopKpGain = this.numericUpDownPositionControlGain.RoundedValue;
        }

        private void numericUpDownOutputVelocityClamp_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxVelocitySystem = this.numericUpDownOutputVelocityClamp.RoundedValue;
        }

        private void numericUpDownPositionSpeedControlClamp_ValueChanged(object sender, EventArgs e)
        {
            _configModel.PositionControlSpeedClamp = this.numericUpDownPositionSpeedControlClamp.RoundedValue;
        }

        private void numericUpDownVelocityFeedForwardGain_ValueChanged(object sender, EventArgs e)
        {
            _configModel.SpeedFeedForwardsGain = this.numericUpDownVelocityFeedForwardGain.RoundedValue;
        }

        /// <summary>
        /// A null name satisfies every IsNullOrEmpty check below, so every branch runs and the
        /// whole page is refreshed.
        /// </summary>
        private void ApplyValuesToUi()
        {
            ApplyValuesToUi(null);
        }

        private void ApplyValuesToUi(string paramName)
        {
            // Model events stay off while spinners and labels are written, and the finally block
            // turns them back on even if a write throws.
            _configModel.EnableEvents = false;
            try
            {

                // The speed clamp spinner is set up only here and not in Register, so Register's
                // full refresh is what first gives it a range. Its maximum is Power31Decimal
                // divided by DecimalPlacesPowerMinus1, so more decimal places lower the ceiling.
                // This step comes before the value is set below, so a full refresh loads the value
                // into the new range.
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.DecimalPlaces)))
                {
                    HelperMethods.SetupSpinner(numericUpDownPositionSpeedControlClamp, 0m, HelperMethods.Power31Decimal / this._configModel.DecimalPlacesPowerMinus1, toolTip, _connector, 450000045L, _configModel.DecimalPlaces, true);
                }

                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.MaxVelocitySystem)))
                {
                    HelperMethods.SetSpinnerValue(numericUpDownOutputVelocityClamp, _configModel, nameof(PositionControlLoopParameterModel.MaxVelocitySystem), true);
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.PositionControlLoopKpGain)))
                {
                    HelperMethods.SetSpinnerValue(numericUpDownPositionControlGain, _configModel, nameof(PositionControlLoopParameterModel.PositionControlLoopKpGain), true);
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.SpeedFeedForwardsGain)))
                {
                    HelperMethods.SetSpinnerValue(numericUpDownVelocityFeedForwardGain, _configModel, nameof(PositionControlLoopParameterModel.SpeedFeedForwardsGain), true);
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.PositionControlSpeedClamp)))
                {
                    HelperMethods.SetSpinnerValue(numericUpDownPositionSpeedControlClamp, _configModel, nameof(PositionControlLoopParameterModel.PositionControlSpeedClamp), true);
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.UserUnitsName)))
                {
                    // The label embeds a units-per-second string built from the model's
                    // UserUnitsName, so renaming the units relabels the clamp.
                    labelPositionControlSpeedClamp.Text = string.Format(Resources.PositionControlSpeedClampLabelText, string.Format(Resources.UserUnitsPerSecond, _configModel.UserUnitsName));
                }
                if (string.IsNullOrEmpty(paramName) || (paramName == nameof(PositionControlLoopParameterModel.IsLinear)))
                {
                    // A linear axis shows the output clamp in "mm/s" and any other axis in "rpm".
                    labelOutputVelocityClamp.Text = string.Format(Resources.OutputVelocityClampLabelText, _configModel.IsLinear ? "mm/s" : "rpm");
                }
            }
            finally
            {
                _configModel.EnableEvents = true;
            }
        }


        public void Register(IConnectorEditor editor)
        {
            // The model is subscribed before the UpdateHandler is built around it, so changes the
            // handler makes to the model reach the UI.
            _configModel = new PositionControlLoopParameterModel();
            _configModel.PropertyChanged += _configModel_PropertyChanged;
            _updateHandler = new UpdateHandler(editor, _configModel);

            // Must come before the SetupSpinner calls, which each take the connector.
            _connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            // Output velocity clamp gets a 0 to 33000 range through double bounds, while the two
            // gain spinners below use decimal bounds of 0 to 500 and 0 to 2.
            HelperMethods.SetupSpinner(numericUpDownOutputVelocityClamp, 0d, 33000d, toolTip, _connector, 450000017L, 1m, false);
            HelperMethods.SetupSpinner(numericUpDownPositionControlGain, 0m, 500m, toolTip, _connector, 450000032L, 2m, true);
            HelperMethods.SetupSpinner(numericUpDownVelocityFeedForwardGain, 0m, 2m, toolTip, _connector, 450000033L, 2m, true);

            // Runs only after all spinners are configured, so values are written into their final
            // ranges.
            ApplyValuesToUi();
        }

        public void Reload()
        {
            _updateHandler.Reload();
        }

        public void Save(bool commit)
        {
            _updateHandler.Save(commit);
        }

        public void Unregister(IConnectorEditor editor)
        {
            _updateHandler.Dispose();
            // The model is null-checked here, but _updateHandler above is not.
            if (_configModel != null)
            {
                _configModel.PropertyChanged -= _configModel_PropertyChanged;
            }
        }

        #region [Component Designer generated code]

        /// <summary> 
        /// Clean up all used resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the tooltip, so it is released here when disposing is
            // true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Method for register of the 'Part Designer'/'Form Designer' support.
        /// For this the method may not be edited!</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.expandableGroupBoxPositionControlLoop = new _3S.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.numericUpDownOutputVelocityClamp = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.labelPositionControlSpeedClamp = new System.Windows.Forms.Label();
            this.labelVelocityFeedForwardGain = new System.Windows.Forms.Label();
            this.labelOutputVelocityClamp = new System.Windows.Forms.Label();
            this.labelPositionControlGain = new System.Windows.Forms.Label();
            this.labelProfileVelocity = new System.Windows.Forms.Label();
            this.labelSlavePosition = new System.Windows.Forms.Label();
            this.labelProfilePosition = new System.Windows.Forms.Label();
            this.labelVelocityOutput = new System.Windows.Forms.Label();
            this.numericUpDownPositionControlGain = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.numericUpDownPositionSpeedControlClamp = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.numericUpDownVelocityFeedForwardGain = new FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx();
            this.pictureBoxDiagram = new System.Windows.Forms.PictureBox();
            this.toolTip = new FenveZa.ElreVia.DralaTia.WinForms.TooltipEx(this.components);
            this.expandableGroupBoxPositionControlLoop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutputVelocityClamp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionControlGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionSpeedControlClamp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVelocityFeedForwardGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDiagram)).BeginInit();
            this.SuspendLayout();
            // 
            // expandableGroupBoxPositionControlLoop
            // 
            this.expandableGroupBoxPositionControlLoop.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.expandableGroupBoxPositionControlLoop.AutoScroll = true;
            this.expandableGroupBoxPositionControlLoop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.expandableGroupBoxPositionControlLoop.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.numericUpDownOutputVelocityClamp);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelPositionControlSpeedClamp);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelVelocityFeedForwardGain);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelOutputVelocityClamp);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelPositionControlGain);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelProfileVelocity);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelSlavePosition);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelProfilePosition);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.labelVelocityOutput);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.numericUpDownPositionControlGain);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.numericUpDownPositionSpeedControlClamp);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.numericUpDownVelocityFeedForwardGain);
            this.expandableGroupBoxPositionControlLoop.Controls.Add(this.pictureBoxDiagram);
            this.expandableGroupBoxPositionControlLoop.ExpandedHeight = 392;
            this.expandableGroupBoxPositionControlLoop.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBoxPositionControlLoop.HeaderTooltip = null;
            this.expandableGroupBoxPositionControlLoop.Location = new System.Drawing.Point(16, 16);
            this.expandableGroupBoxPositionControlLoop.Name = "expandableGroupBoxPositionControlLoop";
            this.expandableGroupBoxPositionControlLoop.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.expandableGroupBoxPositionControlLoop.Size = new System.Drawing.Size(785, 392);
            this.expandableGroupBoxPositionControlLoop.TabIndex = 0;
            this.expandableGroupBoxPositionControlLoop.Text = "Position Control Loop";
            this.expandableGroupBoxPositionControlLoop.Scroll += new System.Windows.Forms.ScrollEventHandler(this.expandableGroupBoxPositionControlLoop_Scroll);
            // 
            // numericUpDownOutputVelocityClamp
            // 
            this.numericUpDownOutputVelocityClamp.DecimalPlaces = 1;
            this.numericUpDownOutputVelocityClamp.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownOutputVelocityClamp.Location = new System.Drawing.Point(554, 151);
            this.numericUpDownOutputVelocityClamp.Maximum = new decimal(new int[] {
            33000,
            0,
            0,
            0});
            this.numericUpDownOutputVelocityClamp.Name = "numericUpDownOutputVelocityClamp";
            this.numericUpDownOutputVelocityClamp.Size = new System.Drawing.Size(98, 21);
            this.numericUpDownOutputVelocityClamp.TabIndex = 13;
            this.numericUpDownOutputVelocityClamp.ValueChanged += new System.EventHandler(this.numericUpDownOutputVelocityClamp_ValueChanged);
            // 
            // labelPositionControlSpeedClamp
            // 
            this.labelPositionControlSpeedClamp.Location = new System.Drawing.Point(259, 103);
            this.labelPositionControlSpeedClamp.Name = "labelPositionControlSpeedClamp";
            this.labelPositionControlSpeedClamp.Size = new System.Drawing.Size(216, 40);
            this.labelPositionControlSpeedClamp.TabIndex = 11;
            this.labelPositionControlSpeedClamp.Text = "Position Control\r\nVelocity Clamp";
            this.labelPositionControlSpeedClamp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // labelVelocityFeedForwardGain
            // 
            this.labelVelocityFeedForwardGain.Location = new System.Drawing.Point(136, 21);
            this.labelVelocityFeedForwardGain.Name = "labelVelocityFeedForwardGain";
            this.labelVelocityFeedForwardGain.Size = new System.Drawing.Size(200, 46);
            this.labelVelocityFeedForwardGain.TabIndex = 10;
            this.labelVelocityFeedForwardGain.Text = "Velocity Feed-forward Gain\r\n(Kv)";
            this.labelVelocityFeedForwardGain.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // labelOutputVelocityClamp
            // 
            this.labelOutputVelocityClamp.Location = new System.Drawing.Point(494, 103);
            this.labelOutputVelocityClamp.Name = "labelOutputVelocityClamp";
            this.labelOutputVelocityClamp.Size = new System.Drawing.Size(216, 40);
            this.labelOutputVelocityClamp.TabIndex = 12;
            this.labelOutputVelocityClamp.Text = "Output\r\nVelocity Clamp";
            this.labelOutputVelocityClamp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // labelPositionControlGain
            // 
            this.labelPositionControlGain.Location = new System.Drawing.Point(174, 253);
            this.labelPositionControlGain.Name = "labelPositionControlGain";
            this.labelPositionControlGain.Size = new System.Drawing.Size(118, 32);
            this.labelPositionControlGain.TabIndex = 9;
            this.labelPositionControlGain.Text = "Position Control Gain\r\n(Kp)";
            this.labelPositionControlGain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelProfileVelocity
            // 
            this.labelProfileVelocity.Location = new System.Drawing.Point(3, 70);
            this.labelProfileVelocity.Name = "labelProfileVelocity";
            this.labelProfileVelocity.Size = new System.Drawing.Size(53, 32);
            this.labelProfileVelocity.TabIndex = 8;
            this.labelProfileVelocity.Text = "Profile Velocity";
            this.labelProfileVelocity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelSlavePosition
            // 
            this.labelSlavePosition.Location = new System.Drawing.Point(77, 275);
            this.labelSlavePosition.Name = "labelSlavePosition";
            this.labelSlavePosition.Size = new System.Drawing.Size(89, 32);
            this.labelSlavePosition.TabIndex = 7;
            this.labelSlavePosition.Text = "Feedback Position";
            this.labelSlavePosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelProfilePosition
            // 
            this.labelProfilePosition.Location = new System.Drawing.Point(3, 220);
            this.labelProfilePosition.Name = "labelProfilePosition";
            this.labelProfilePosition.Size = new System.Drawing.Size(53, 32);
            this.labelProfilePosition.TabIndex = 6;
            this.labelProfilePosition.Text = "Profile Position";
            this.labelProfilePosition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelVelocityOutput
            // 
            this.labelVelocityOutput.Location = new System.Drawing.Point(677, 220);
            this.labelVelocityOutput.Name = "labelVelocityOutput";
            this.labelVelocityOutput.Size = new System.Drawing.Size(53, 32);
            this.labelVelocityOutput.TabIndex = 5;
            this.labelVelocityOutput.Text = "Output Velocity";
            this.labelVelocityOutput.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numericUpDownPositionControlGain
            // 
            this.numericUpDownPositionControlGain.DecimalPlaces = 3;
            this.numericUpDownPositionControlGain.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericUpDownPositionControlGain.Location = new System.Drawing.Point(184, 226);
            this.numericUpDownPositionControlGain.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownPositionControlGain.Name = "numericUpDownPositionControlGain";
            this.numericUpDownPositionControlGain.Size = new System.Drawing.Size(98, 21);
            this.numericUpDownPositionControlGain.TabIndex = 1;
            this.numericUpDownPositionControlGain.ValueChanged += new System.EventHandler(this.numericUpDownPositionControlGain_ValueChanged);
            // 
            // numericUpDownPositionSpeedControlClamp
            // 
            this.numericUpDownPositionSpeedControlClamp.Location = new System.Drawing.Point(319, 151);
            this.numericUpDownPositionSpeedControlClamp.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownPositionSpeedControlClamp.Name = "numericUpDownPositionSpeedControlClamp";
            this.numericUpDownPositionSpeedControlClamp.Size = new System.Drawing.Size(98, 21);
            this.numericUpDownPositionSpeedControlClamp.TabIndex = 2;
            this.numericUpDownPositionSpeedControlClamp.ValueChanged += new System.EventHandler(this.numericUpDownPositionSpeedControlClamp_ValueChanged);
            // 
            // numericUpDownVelocityFeedForwardGain
            // 
            this.numericUpDownVelocityFeedForwardGain.DecimalPlaces = 3;
            this.numericUpDownVelocityFeedForwardGain.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericUpDownVelocityFeedForwardGain.Location = new System.Drawing.Point(184, 76);
            this.numericUpDownVelocityFeedForwardGain.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownVelocityFeedForwardGain.Name = "numericUpDownVelocityFeedForwardGain";
            this.numericUpDownVelocityFeedForwardGain.Size = new System.Drawing.Size(98, 21);
            this.numericUpDownVelocityFeedForwardGain.TabIndex = 0;
            this.numericUpDownVelocityFeedForwardGain.ValueChanged += new System.EventHandler(this.numericUpDownVelocityFeedForwardGain_ValueChanged);
            // 
            // pictureBoxDiagram
            // 
            this.pictureBoxDiagram.Image = global::FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties.Resources.PosControlDiagram;
            this.pictureBoxDiagram.Location = new System.Drawing.Point(0, 58);
            this.pictureBoxDiagram.Name = "pictureBoxDiagram";
            this.pictureBoxDiagram.Size = new System.Drawing.Size(730, 249);
            this.pictureBoxDiagram.TabIndex = 1;
            this.pictureBoxDiagram.TabStop = false;
            // 
            // AxisPositionControlLoopPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.expandableGroupBoxPositionControlLoop);
            this.Name = "AxisPositionControlLoopPage";
            this.Padding = new System.Windows.Forms.Padding(16);
            this.Size = new System.Drawing.Size(817, 418);
            this.expandableGroupBoxPositionControlLoop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOutputVelocityClamp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionControlGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPositionSpeedControlClamp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVelocityFeedForwardGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDiagram)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Owns the tooltip created in InitializeComponent, and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private _3S.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBoxPositionControlLoop;
        private System.Windows.Forms.Label labelVelocityOutput;
        private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownPositionControlGain;
        private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownPositionSpeedControlClamp;
        private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownVelocityFeedForwardGain;
        private System.Windows.Forms.PictureBox pictureBoxDiagram;
        private System.Windows.Forms.Label labelPositionControlSpeedClamp;
        private System.Windows.Forms.Label labelVelocityFeedForwardGain;
        private System.Windows.Forms.Label labelPositionControlGain;
        private System.Windows.Forms.Label labelProfileVelocity;
        private System.Windows.Forms.Label labelSlavePosition;
        private System.Windows.Forms.Label labelProfilePosition;
        private System.Windows.Forms.Label labelOutputVelocityClamp;
        private FenveZa.ElreVia.DralaTia.WinForms.TooltipEx toolTip;
        private FenveZa.Elrevia.Common.CustomControls.NumericUpDownEx numericUpDownOutputVelocityClamp;

        #endregion

    }
}
