/*
 * Asks for a username and password for a given server, which is shown read-only. The entries are
 * returned through properties once the dialog closes with OK. Callers set ServerUrl and Username
 * before showing it, and OnLoad copies them into the fields. Both the OK button and Enter in the
 * password box run Login, which validates the input and decides whether the dialog closes.
 */
using System;
using System.Windows.Forms;
using _3S.ElreVia.Core.OnlineHelp;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_checkout_from_server.htm")]
    public partial class ZaldetorLoginDialog : Form
    {
        public ZaldetorLoginDialog()
        {
            InitializeComponent();

            if (!DesignMode)
            {
                // Outside the designer, the negative padding pulls the error icons 15 pixels in,
                // so they overlap the right edge of the text boxes.
                _errorProvider.SetIconPadding(_tbUsername, -15);
                _errorProvider.SetIconPadding(_tbPassword, -15);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _tbServerUrl.Text = ServerUrl?.ToString() ?? "";
            _tbUsername.Text = Username ?? "";
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Focus goes to the username on every activation, even when the username is already
            // filled in.
            _tbUsername.Focus();
        }

        public Uri ServerUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; private set; }

        public bool SaveAuthentication { get; private set; }

        private void _bOk_Click(object sender, EventArgs e)
        {
            Login();
        }

        private void _tbPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyData == Keys.Return)
            {
                Login();
            }
        }

        private void Login()
        {
            bool success = true;

            Username = _tbUsername.Text;
            if (string.IsNullOrWhiteSpace(Username))
            {
                _errorProvider.SetError(_tbUsername, "Required");
                success = false;
            }
            else
            {
                _errorProvider.SetError(_tbUsername, "");
            }

            Password = _tbPassword.Text;
            if (string.IsNullOrWhiteSpace(Password))
            {
                _errorProvider.SetError(_tbPassword, "Required");
                success = false;
            }
            else
            {
                _errorProvider.SetError(_tbPassword, "");
            }

            SaveAuthentication = _cbSaveAuth.Checked;

            // None keeps the dialog open so the marked fields can be fixed. Both checks run first,
            // so both errors can show at once. Password and SaveAuthentication are set even when
            // validation fails.
            DialogResult = success ? DialogResult.OK : DialogResult.None;
        }
    }
}
