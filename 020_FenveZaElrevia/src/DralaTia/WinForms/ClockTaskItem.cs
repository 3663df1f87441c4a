using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.ElreVia.DralaTia.Properties;

// ReSharper disable once CheckNamespace
namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// Helper class to validate Clock Task entries and get/set values in the <see cref="ClockTaskObjectEditor"/>
    /// </summary>
    public class ClockTaskItem : UserControl
    {
        #region Private Members

        /// <summary>
        /// These limits stay null for predefined tasks that are neither Clock nor
        /// Position, and ValidateIecTimeEntry then skips each null check.
        /// </summary>
        private readonly IecTimeInterval _taskTimeResolution, _maximumTaskInterval, _minimumTaskInterval;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor used when evaluating predefined tasks
        /// </summary>
        /// <param name="taskDefinition">Object that defines the basic parameters of a predefined manadatory task</param>
        public ClockTaskItem(ICTTaskDefinition taskDefinition)
        {
            // Must run before the null check and the label writes, because the controls are
            // created here.
            InitializeComponent();
            if (taskDefinition == null)
                throw new ArgumentNullException(nameof(taskDefinition));

            // Controller tasks may have restrictions
            TaskDefinition = taskDefinition;
            labelTaskName.Text = taskDefinition.DefaultName;
            // Setting Text raises TextChanged, so the value is validated before the limits are
            // parsed. At that moment they are still null.
            _taskIntervalTextBox.Text = taskDefinition.IntervalDefinition.Default;

            // The limits are only parsed for these task kinds. A limit that cannot be parsed
            // aborts construction.
            if (taskDefinition.CTKindOfTask == CTKindOfTask.Clock || taskDefinition.CTKindOfTask == CTKindOfTask.Position)
            {
                if (!IecTimeInterval.TryParse(taskDefinition.IntervalDefinition.Resolution, out _taskTimeResolution))
                    throw new ArgumentException(Resources.CTTaskObjectEditor_InvalidResolution);
                if (!IecTimeInterval.TryParse(taskDefinition.IntervalDefinition.Minimum, out _minimumTaskInterval))
                    throw new ArgumentException(Resources.CTTaskObjectEditor_SetObject_InvalidMinimum);
                if (!IecTimeInterval.TryParse(taskDefinition.IntervalDefinition.Maximum, out _maximumTaskInterval))
                    throw new ArgumentException(Resources.CTTaskObjectEditor_SetObject_InvalidMaximum);
            }
        }

        /// <summary>
        /// Constructor used when adding new user tasks.
        /// </summary>
        /// <param name="name">Desired name of control</param>
        public ClockTaskItem(string name)
        {
            InitializeComponent();
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            TaskName = name;
            labelTaskName.Text = name;
            // A new user task starts at 20 ms, with a 5 µs resolution and a minimum of 50 µs.
            _taskIntervalTextBox.Text = (new IecTimeInterval {Milliseconds = 20}).ToString();

            _taskTimeResolution = new IecTimeInterval { Microseconds = 5 };
            _minimumTaskInterval = new IecTimeInterval { Microseconds = 50 };
            // int.MaxValue microseconds serves as the effective upper bound for user tasks.
            _maximumTaskInterval = new IecTimeInterval { Microseconds = int.MaxValue };
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The control's defined task definition
        /// </summary>
        public ICTTaskDefinition TaskDefinition { get; private set; }

        /// <summary>
        /// Name of the control task, as shown in the top-left label on UI
        /// </summary>
        public string TaskName { get; private set; }

        /// <summary>
        /// Shows master task position in stack based on attached names
        /// </summary>
        public int ListPosition => GetPositionFromName();

        /// <summary>
        /// The instance control's given interval in standard IEC format
        /// </summary>
        public IecTimeInterval Interval => GetTextboxContentAsIecTime();

        /// <summary>
        /// <see cref="ClockTaskObjectEditor"/> event to trigger validation routine
        /// </summary>
        public event EventHandler<EventArgs> IsValidChanged;

        /// <summary>
        /// Property evaluates whether entry is correct
        /// </summary>
        public bool IsValid => errorProvider.GetError(_taskIntervalTextBox) == string.Empty;

        #endregion

        #region Private Actions

        /// <summary>
        /// Get index of task control containg this item
        /// </summary>
        /// <remarks>
        /// Valid only when task name and the parent container has been uniquely generated through the IEC leadership rules
        /// </remarks>
        /// <returns>The number integer component of this instance's name</returns>
        private int GetPositionFromName()
        {
            // Returns -1 only when the item has neither a definition nor a name.
            if (TaskDefinition == null && string.IsNullOrEmpty(TaskName))
                return -1;

            // A user task drops the first six characters of its name. A predefined task keeps only
            // the last character of its default name, so only one digit is read.
            string trimmedPosition = TaskDefinition == null ? TaskName.Remove(0, 6) : TaskDefinition.DefaultName.Remove(0, TaskDefinition.DefaultName.Length - 1);
            int position = -1;
            // When parsing fails, TryParse sets position to 0, so 0 is returned rather than -1.
            int.TryParse(trimmedPosition, out position);
            return position;
        }

        /// <summary>
        /// Textbox changed event triggering validation
        /// </summary>
        /// <param name="sender">TextBox</param>
        /// <param name="e">Event Args</param>
        private void TaskIntervalTextBoxTextChanged(object sender, EventArgs e)
        {
            VerifyIntervalTime();
        }

        /// <summary>
        /// Verifies that interval value contained in textbox is valid
        /// </summary>
        /// <remarks>
        /// Each KindOfTask may have a specific way to define its validation
        /// </remarks>
        private void VerifyIntervalTime()
        {
            string timeValidationError;
            IecTimeInterval time = GetTextboxContentAsIecTime();
            // Text that cannot be parsed is reported before any range check.
            if (time == null)
            {
                ShowTextBoxEntryError(_taskIntervalTextBox, string.Format(CultureInfo.CurrentCulture, Resources.CTTaskObjectEditor_InvalidTime, _taskIntervalTextBox.Text));
                return;
            }

            if (TaskDefinition != null && TaskDefinition.CTKindOfTask == CTKindOfTask.Position)
            {
                // Position interval tasks only accept values listed in PositionIntervalList,
                // compared as microsecond counts written in invariant culture.
                var intervaltime = time.TotalMicroseconds().ToString(CultureInfo.InvariantCulture);

                if (TaskDefinition.PositionIntervalList.FirstOrDefault(x => x == intervaltime) == null)
                {
                    timeValidationError = string.Format(CultureInfo.CurrentCulture,
                            Resources.CTTaskObjectEditor_InvalidPositionIntervalTime);
                    ShowTextBoxEntryError(_taskIntervalTextBox, timeValidationError);
                    return;
                }
            }

            // The resolution is checked first, then the maximum, then the minimum; only the first
            // failure is shown.
            timeValidationError = ValidateIecTimeEntry(time, _minimumTaskInterval, _maximumTaskInterval, _taskTimeResolution);
            if (timeValidationError != null)
            {
                ShowTextBoxEntryError(_taskIntervalTextBox, timeValidationError);
                return;
            }

            // A null error clears the error provider, and IsValid then reports true.
            ShowTextBoxEntryError(_taskIntervalTextBox, null);
        }

        /// <summary>
        /// Grabs the parsed IecTimeInterval component from task controls textbox as a task definition
        /// </summary>
        private IecTimeInterval GetTextboxContentAsIecTime()
        {
            if (IecTimeInterval.TryParse(_taskIntervalTextBox.Text, out var interval))
                return interval;

            return null;
        }

        /// <summary>
        /// Performs the actual validation on an IecTimeInterval based on requested minimum, maximum and resolution criteria
        /// </summary>
        /// <param name="time">Given time to validate</param>
        /// <param name="min">Global minimum for IecTimeInterval</param>
        /// <param name="max">Global maximum for IecTimeInterval</param>
        /// <param name="resolution">This is pattern refinement, as time should always be a multiple of this</param>
        /// <returns>String containing validation error</returns>
        private string ValidateIecTimeEntry(IecTimeInterval time, IecTimeInterval min, IecTimeInterval max, IecTimeInterval resolution)
        {
            // The interval must be a whole multiple of the resolution. Example: 55 µs passes with
            // a 5 µs resolution, and 52 µs fails.
            if (resolution != null && time.TotalMicroseconds() % resolution.TotalMicroseconds() != 0)
                return string.Format(CultureInfo.CurrentCulture, Resources.CTTaskObjectEditor_IntervalMultipleError, _taskTimeResolution);
            if (max != null && time > max)
                return string.Format(Resources.CTTaskObjectEditor_MaxInterval, _maximumTaskInterval);
            if (min != null && time < min)
                return string.Format(Resources.CTTaskObjectEditor_MinInterval, _minimumTaskInterval);
            return null;
        }

        /// <summary>
        /// Displays an error to screen over the textbox entry
        /// </summary>
        /// <param name="textbox">TextBox for error to be approved</param>
        /// <param name="error">Error to display as approved</param>
        private void ShowTextBoxEntryError(TextBox textbox, string error)
        {
            if (textbox == null)
                throw new ArgumentNullException(nameof(textbox));

            // A disabled text box never shows an error, so a disabled item always counts as valid.
            if (string.IsNullOrEmpty(error) || !textbox.Enabled)
            {
                errorProvider.Clear();
                OnValidChanged();
            }
            else
            {
                errorProvider.SetIconAlignment(textbox, ErrorIconAlignment.MiddleRight);
                // A negative padding of half the icon width places the icon partly over the text
                // box.
                errorProvider.SetIconPadding(textbox, -errorProvider.Icon.Width / 2);
                errorProvider.SetError(textbox, error);
                // IsValidChanged is raised on both paths, so listeners re-check even when the
                // validity did not change.
                OnValidChanged();
            }
        }

        private void OnValidChanged()
        {
            // The delegate is copied to a local so it cannot change between the null check and the
            // call.
            var handler = IsValidChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region WinForms Layout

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
        /// This method is required for Windows Forms designer support. Do not modify the contents of this method with the 
        /// code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelTaskName = new System.Windows.Forms.Label();
            this._taskIntervalTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTaskName
            // 
            this.labelTaskName.AutoSize = true;
            this.labelTaskName.Location = new System.Drawing.Point(2, 5);
            this.labelTaskName.Name = "labelTaskName";
            this.labelTaskName.Size = new System.Drawing.Size(35, 13);
            this.labelTaskName.TabIndex = 0;
            this.labelTaskName.Text = "label1";
            // 
            // _taskIntervalTextBox
            // 
            this._taskIntervalTextBox.Location = new System.Drawing.Point(55, 0);
            this._taskIntervalTextBox.Name = "_taskIntervalTextBox";
            this._taskIntervalTextBox.Size = new System.Drawing.Size(53, 20);
            this._taskIntervalTextBox.TabIndex = 3;
            this._taskIntervalTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._taskIntervalTextBox.TextChanged += new System.EventHandler(this.TaskIntervalTextBoxTextChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ClockTaskItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._taskIntervalTextBox);
            this.Controls.Add(this.labelTaskName);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "ClockTaskItem";
            this.Size = new System.Drawing.Size(133, 21);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;

        #endregion
        private System.Windows.Forms.Label labelTaskName;
        private System.Windows.Forms.TextBox _taskIntervalTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
