/*
 * A small panel with a label and a button that runs a command for a single application. The
 * application Guid passed to the constructor is stored. On click, it is sent as an
 * "ApplicationGuid=" batch argument to the command that the command manager returns for a fixed
 * Guid. If no command is found for that Guid, the click does nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks
{
    public class TaskMonitorControl : UserControl
    {
        private IContainer components;
        private Button _openMonitorButton;
        private Label label1;

        private Guid ApplicationGuid { get; set; }

        public TaskMonitorControl(Guid applicationGuid)
        {
            InitializeComponent();

            // Kept for the button handler, which formats it into the batch argument text in the
            // default Guid format.
            ApplicationGuid = applicationGuid;
        }

        //Method to open performance monitor
        private void OnOpenMonitorButtonClick(object sender, EventArgs e)
        {
            //Get a new instance of the performance monitor
            ICommand perfCommand =
                SystemInstances.Engine.CommandManager.GetCommand(
                    new Guid("{0DDA4E87-88D3-410F-B1BE-84942B6E53A6}"));
            //Run the performance monitor if it is not null.
            perfCommand?.ExecuteBatch(new string[] { $"ApplicationGuid={ApplicationGuid}" });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _openMonitorButton = new Button();
            label1 = new Label();
            SuspendLayout();
            // 
            // _openMonitorButton
            // 
            _openMonitorButton.Location = new Point(7, 36);
            _openMonitorButton.Name = "_openMonitorButton";
            _openMonitorButton.Size = new Size(161, 23);
            _openMonitorButton.TabIndex = 0;
            _openMonitorButton.Text = "Open Monitor";
            _openMonitorButton.UseVisualStyleBackColor = true;
            _openMonitorButton.Click += OnOpenMonitorButtonClick;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(4, 4);
            label1.Name = "label1";
            label1.Size = new Size(279, 13);
            label1.TabIndex = 1;
            label1.Text = "Launch the Performance Monitor to view task information.";
            // 
            // TaskMonitorControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(_openMonitorButton);
            Name = "TaskMonitorControl";
            Size = new Size(399, 205);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
