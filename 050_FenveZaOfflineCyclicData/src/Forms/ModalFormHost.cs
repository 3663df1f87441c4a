/*
 * Hosts a control in a WinForms dialog and closes when the control raises its Close event. True
 * maps to OK and false to Cancel, so ShowDialog returns the control's result.
 */
using System.Windows.Forms;
using FenveZa.OfflineCyclicData.Factories;

namespace FenveZa.OfflineCyclicData.Forms
{
    //This class lets us bootsrap winforms based controls easily
    public class ModalFormHost : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        public ModalFormHost(IModalHostedControl control)
        {
            InitializeComponent();
            control.Close += OnControlRequestClose;
            if (control is Tabs.TopLevelTab tab)
            {
                // A TopLevelTab replaces the default 550 by 350 client size with its own size,
                // converted to whole pixels.
                Height = System.Convert.ToInt32(tab.Height);
                Width = System.Convert.ToInt32(tab.Width);
            }
        }

        private void OnControlRequestClose(object sender, bool result)
        {
            // The result is set before Close so the caller of ShowDialog reads it.
            DialogResult = result ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ModalFormHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 350);
            this.Name = "ModalFormHost";
            this.Text = "ModalFormHost";
            this.ResumeLayout(false);

        }
    }
}
