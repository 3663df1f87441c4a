// Stand-in for the host platform: lists the missing licences and asks whether to retry, go on
// without them, or stop. Closing it without a choice stops.
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Licensing
{
    public class MissingLicenseDialog : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };

        public MissingLicenseDialog()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(Button("Retry", MissingLicenseDialogResult.RetryInitializingLicensing));
            buttons.Controls.Add(Button("Continue", MissingLicenseDialogResult.ContinueWithMissingLicense));
            buttons.Controls.Add(Button("Abort", MissingLicenseDialogResult.AbortApplicationStart));
            Controls.Add(_list);
            Controls.Add(buttons);
        }

        public MissingLicenseDialogResult Result { get; private set; } = MissingLicenseDialogResult.AbortApplicationStart;

        public void Initialize(List<RequiredLicenseInfo> missingLicenses, MissingLicenseDialogUsage usage)
        {
            _list.Items.Clear();
            foreach (RequiredLicenseInfo info in missingLicenses)
                _list.Items.Add(info);
        }

        private Button Button(string text, MissingLicenseDialogResult result)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => { Result = result; Close(); };
            return button;
        }
    }
}
