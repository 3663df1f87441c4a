/*
 * Shows a bordered panel, centred in a host form, telling the user a long operation is running,
 * with a status line, progress bar, cancel button and a hidden comms-disrupted warning. Callers
 * drive progress through the step, increment and set methods, and toggle the warning through
 * OperationCommsError. When requested, a background worker polls the operation manager every 100
 * ms until no monitored standard command is active, then removes the control from its parent on
 * the UI thread. Disposing the control cancels and disposes that worker, and the header panel can
 * optionally be dragged with the left mouse button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.MachineControlStudio.Common;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    public class LengthyOperationControl : UserControl
    {
        /// <summary>
        /// The clause stripped in cancelOp_VisibleChanged must appear here word for word; otherwise
        /// Replace finds nothing and the cancel hint stays visible after the button is hidden.
        /// </summary>
        const String DefaultText = "The operation in progress below may take some time to complete. Please wait for\r\nprogress to complete or you may cancel the operation with the button below.";
        /// <summary>
        /// Read afresh on each access, so every poll in the worker loop asks the current operation
        /// manager.
        /// </summary>
        IOperationManager OpMan => MachineControlStudio.Common.APEnvironment.OperationManager;
        /// <summary>
        /// Left-button press point in panel1 coordinates; Panel1_MouseMove measures each drag
        /// offset from it.
        /// </summary>
        Point _mouseDownLocation;
        /// <summary>
        /// Stays null unless requireActiveCmdMonitor is true, which is why the Disposed handler
        /// checks for null first.
        /// </summary>
        readonly BackgroundWorker _activeCmdMonitor;
        public Boolean OperationCommsError
        {
            set 
            {
                if (_opCommsError == value) return;
                // Stores the flag and shows or hides the warning panel in one assignment.
                panelCommsError.Visible = _opCommsError = value;
            }
            get { return _opCommsError; }
        }
        Boolean _opCommsError;

        public Int32 ProgBarMax
        {
            set { lenOpProgBar.Maximum = value; }
            get { return lenOpProgBar.Maximum; }
        }
       
        ToolTip _statusTip = new ToolTip();
        /// <summary>
        /// Constructor method initialises a new instance of the LengthyOperationControl class, the parent form is set and 
        /// location is set to the centre of the parent.
        /// </summary>
        /// <param name="owner">Parent form that the control is placed in</param>
        /// <param name="maxSize">Maximum size of progress bar to be displayed</param>
        /// <param name="stepAmount">Number of steps for the progress bar</param>
        /// <param name="dragEnabled">Boolean value to control if the control can be moved</param>
        public LengthyOperationControl(Form owner, Int32 maxSize, Int32 stepAmount, Boolean dragEnabled, Boolean requireActiveCmdMonitor)
        {
            Parent = owner;
            if (requireActiveCmdMonitor)
            {
                _activeCmdMonitor = new BackgroundWorker { WorkerSupportsCancellation = true };
                _activeCmdMonitor.DoWork += _activeCmdMonitor_DoWork;
                // The Disposed handler is attached only when a worker exists to clean up.
                Disposed += LengthyOperationControl_Disposed;
            }
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
            // Initialise the location of the lenOpCtrl to the centre of the owner
            Location = new Point(owner.Width / 2 - Width / 2, owner.Height / 2 - Height / 2);
            // Set the maximum value on the progress bar from the settings
            lenOpProgBar.Maximum = maxSize;
            // Maximum amount for each step increase
            lenOpProgBar.Step = stepAmount;
            // Show the status text as a tooltip when hovering over the label
            statLabel.MouseHover += StatLabel_MouseHover;
            //add event handlers to enable moving of the control
            if (dragEnabled)
            {
                panel1.MouseDown += Panel1OnMouseDown;
                panel1.MouseMove += Panel1_MouseMove;
            }
            // Started last, after the child controls exist, because the worker later calls Invoke
            // on this control.
            if (requireActiveCmdMonitor) _activeCmdMonitor.RunWorkerAsync();
        }

        private void StatLabel_MouseHover(object sender, EventArgs e) { _statusTip.SetToolTip(statLabel, statLabel.Text); }

        private void Panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // panel1 moves with the control, so e.X stays relative to the same grab point; pressed
            // at X 40 and now at 55, Left grows by 15.
            Left = e.X + Left - _mouseDownLocation.X;
            Top = e.Y + Top - _mouseDownLocation.Y;
        }

        private void Panel1OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            _mouseDownLocation = e.Location;
        }

        private void cancelOp_VisibleChanged(object sender, EventArgs e)
        { lenOpLabel.Text = cancelOp.Visible ? DefaultText : DefaultText.Replace(" or you may cancel the operation with the button below", String.Empty); }


        /// <summary>
        /// Guid.Empty means no monitored command is active; removal is marshalled through Invoke
        /// because child controls belong to the UI thread, and any exception, including
        /// ObjectDisposedException, ends the worker quietly.
        /// </summary>
        private void _activeCmdMonitor_DoWork(object sender, DoWorkEventArgs e)
        {
            while (OpMan.ActiveMonitoredStdCmd != Guid.Empty) System.Threading.Thread.Sleep(100);
            try
            {
                if (!Disposing)
                    this.Invoke(new Action(() => { Parent.Controls.Remove(this); }));
            }
            catch (Exception ex)
            {
                if (ex is ObjectDisposedException) return;
            }
        }

        void LengthyOperationControl_Disposed(object sender, EventArgs e)
        {
            // Controls built without a monitor have no worker to stop.
            if (_activeCmdMonitor == null) return;
            try
            {
                // CancelAsync only raises CancellationPending; any error during cancel or dispose
                // is ignored.
                if(_activeCmdMonitor.IsBusy) _activeCmdMonitor.CancelAsync();
                _activeCmdMonitor?.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Increments the progress bar on the LengthyOperationControl.
        /// </summary>
        public void IncrementStatusBar() { lenOpProgBar.PerformStep(); }

        /// <summary>
        /// Increments the progress bar on the LengthyOperationControl.
        /// </summary>
        public void IncrementStatusBar(Int32 amount) { lenOpProgBar.Increment(amount); }

        /// <summary>
        /// Sets the value of the progress bar on the LengthyOperationControl
        /// </summary>
        /// <param name="val">Value to set the progress bar to</param>
        public void SetStatusBarValue(Int32 val)
        {
            // Values above Maximum leave the bar unchanged: with Maximum 10, a call with 12 does
            // nothing.
            if (val > lenOpProgBar.Maximum) return;
            lenOpProgBar.Value = val;
        }

        /// <summary>
        ///  Sets the text in the statLabel control (textbox) to the value passed
        ///  as a param
        /// </summary>
        /// <param name="text">Test to set the statLabel control to</param>
        /// <param name="val">Value for the progress bar to increment to</param>
        public void SetTextAndStatusBarValue(String text, Int32 val)
        {
            statLabel.Text = text;
            SetStatusBarValue(val);
        }
        #region Designer Code

        private System.ComponentModel.IContainer components = null;
        private ProgressBar lenOpProgBar;
        private Label lenOpLabel;
        private Panel panel1;
        private Label loipLabel;
        /// <summary>
        /// Public so LengthyOperationMonitor can set the status text and wire or hide the cancel
        /// button.
        /// </summary>
        public Label statLabel;
        public Button cancelOp;
        private Label labelCommsDisrupted;
        private Panel panelCommsError;
        private PictureBox pictureBoxWarning;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean disposing)
        {
            // components is disposed only when it has been assigned; the child controls are
            // disposed through base.Dispose.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Initialises the custom control
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelOp = new Button();
            this.lenOpProgBar = new ProgressBar();
            this.lenOpLabel = new Label();
            this.statLabel = new Label();
            this.panel1 = new Panel();
            this.loipLabel = new Label();
            this.labelCommsDisrupted = new Label();
            this.panelCommsError = new Panel();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.panelCommsError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelOp
            // 
            this.cancelOp.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.cancelOp.Location = new Point(362, 151);
            this.cancelOp.Name = "cancelOp";
            this.cancelOp.Size = new Size(130, 31);
            this.cancelOp.TabIndex = 0;
            this.cancelOp.Text = "Cancel Operation";
            this.cancelOp.UseVisualStyleBackColor = true;
            this.cancelOp.VisibleChanged += new EventHandler(this.cancelOp_VisibleChanged);
            // 
            // lenOpProgBar
            // 
            this.lenOpProgBar.Location = new Point(12, 122);
            this.lenOpProgBar.Name = "lenOpProgBar";
            this.lenOpProgBar.Size = new Size(480, 23);
            this.lenOpProgBar.TabIndex = 1;
            // 
            // lenOpLabel
            // 
            this.lenOpLabel.AutoSize = true;
            this.lenOpLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.lenOpLabel.Location = new Point(9, 40);
            this.lenOpLabel.Name = "lenOpLabel";
            this.lenOpLabel.Size = new Size(490, 32);
            this.lenOpLabel.TabIndex = 2;
            this.lenOpLabel.Text = DefaultText;
            // 
            // statLabel
            // 
            this.statLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.statLabel.Location = new Point(9, 90);
            this.statLabel.Name = "statLabel";
            this.statLabel.Size = new Size(480, 16);
            this.statLabel.TabIndex = 3;
            this.statLabel.Text = "Operation:";
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.ScrollBar;
            this.panel1.Controls.Add(this.loipLabel);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(504, 26);
            this.panel1.TabIndex = 4;
            // 
            // loipLabel
            // 
            this.loipLabel.AutoSize = true;
            this.loipLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
            this.loipLabel.Location = new Point(9, 5);
            this.loipLabel.Name = "loipLabel";
            this.loipLabel.Size = new Size(159, 16);
            this.loipLabel.TabIndex = 0;
            this.loipLabel.Text = "Operation in Progress";
            // 
            // labelCommsDisrupted
            // 
            this.labelCommsDisrupted.AutoSize = true;
            this.labelCommsDisrupted.ForeColor = Color.Red;
            this.labelCommsDisrupted.Location = new Point(29, 9);
            this.labelCommsDisrupted.Name = "labelCommsDisrupted";
            this.labelCommsDisrupted.Size = new Size(87, 13);
            this.labelCommsDisrupted.TabIndex = 5;
            this.labelCommsDisrupted.Text = "Comms disrupted";
            // 
            // panelCommsError
            // 
            this.panelCommsError.Controls.Add(this.pictureBoxWarning);
            this.panelCommsError.Controls.Add(this.labelCommsDisrupted);
            this.panelCommsError.Location = new Point(12, 151);
            this.panelCommsError.Name = "panelCommsError";
            this.panelCommsError.Size = new Size(146, 31);
            this.panelCommsError.TabIndex = 6;
            this.panelCommsError.Visible = false;
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBoxWarning.Image = FenveZa.Elrevia.Customisation.Properties.Resources.Warning;
            this.pictureBoxWarning.InitialImage = null;
            this.pictureBoxWarning.Location = new Point(3, 6);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new Size(20, 16);
            this.pictureBoxWarning.TabIndex = 0;
            this.pictureBoxWarning.TabStop = false;
            // 
            // LengthyOperationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.panelCommsError);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statLabel);
            this.Controls.Add(this.lenOpLabel);
            this.Controls.Add(this.lenOpProgBar);
            this.Controls.Add(this.cancelOp);
            this.Name = "LengthyOperationControl";
            this.Size = new Size(504, 190);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelCommsError.ResumeLayout(false);
            this.panelCommsError.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
