using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The page of the "Add Object" dialog: the name of the new object.</summary>
    internal class AlarmConfigurationWizardPage : UserControl
    {
        private readonly TextBox _nameBox = new TextBox { Dock = DockStyle.Top };

        public AlarmConfigurationWizardPage()
        {
            Controls.Add(_nameBox);
            Controls.Add(new Label { Text = "Name:", Dock = DockStyle.Top });
        }

        public Control ObjectNameControl => _nameBox;
    }
}
