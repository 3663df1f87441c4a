using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// The factory's page in the "Add Object" wizard: the fixed name the object gets and a line of
    /// information below it.
    /// </summary>
    public class CustomMenusWizard : UserControl
    {
        private readonly Label _informationLabel;

        public CustomMenusWizard()
        {
            NameLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(8, 8), Name = "NameLabel" };
            _informationLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(8, 32), Name = "InformationLabel" };
            Controls.Add(NameLabel);
            Controls.Add(_informationLabel);
            Size = new System.Drawing.Size(300, 60);
        }

        /// <summary>Shows the name of the object to be added.</summary>
        public Label NameLabel { get; }

        public string InfomationLabelText
        {
            get => _informationLabel.Text;
            set => _informationLabel.Text = value;
        }
    }
}
