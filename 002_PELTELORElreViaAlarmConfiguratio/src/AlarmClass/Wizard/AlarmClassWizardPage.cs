using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    /// <summary>
    /// The page of the "Add Object" dialog for an alarm class: its name, and the alarm class
    /// template of the primary project to start from (or none).
    /// </summary>
    internal class AlarmClassWizardPage : AlarmConfigurationWizardPage
    {
        private readonly ComboBox _templates = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public AlarmClassWizardPage()
        {
            Controls.Add(_templates);
            Controls.Add(new Label { Text = "Template:", Dock = DockStyle.Top });
            _templates.Items.Add(string.Empty);
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                foreach (IObject template in APEnvironment.ObjectMgrUtilities.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IAlarmClassTemplateObject)).OfType<AlarmClassTemplateObject>())
                    _templates.Items.Add(template);
            }
            _templates.DisplayMember = "DisplayName";
            _templates.SelectedIndex = 0;
        }

        /// <summary>The template chosen, or null.</summary>
        public AlarmClassTemplateObject AlarmClassTemplate => _templates.SelectedItem as AlarmClassTemplateObject;
    }
}
