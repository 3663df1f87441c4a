using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    /// <summary>
    /// This form shows info while an external browser window is opened for login.
    /// It shows a cancel button to abort the login attempt.
    /// It gets initialized with the login URL and a CancellationToken - when the token signalizes cancellation,
    /// e.g. because the login process has finished, the form closes.
    /// </summary>
    public class ExternalLoginDialog : Form
    {
        // The url to open to start the login process.
        private readonly string _loginUrl;
        private readonly CancellationToken _token;
        private readonly CancellationTokenRegistration _subscription;

        private IContainer components;
        private Label _infoLabel;
        private Button _cancelButton;

        public ExternalLoginDialog()
        {
            InitializeComponent();
        }

        public ExternalLoginDialog(string loginUrl, CancellationToken token) : this()
        {
            if (string.IsNullOrWhiteSpace(loginUrl)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(loginUrl));
            _loginUrl = loginUrl;
            _token = token;
            // An already-cancelled token runs the callback at once, on this thread. The
            // registration is released when the form is disposed.
            _subscription = token.Register(CloseDialogFromToken);
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            _subscription.Dispose();
            Disposed -= OnDisposed;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only the parameterless constructor leaves the URL unset, and then no browser is
            // opened.
            if (string.IsNullOrEmpty(_loginUrl)) return;

            // If cancellation came before load, close with Abort instead of starting a login.
            if (_token.IsCancellationRequested)
            {
                DialogResult = DialogResult.Abort;
                return;
            }

            UriHelper.OpenInBrowser(_loginUrl);
        }

        /// <summary>
        /// If called by a cancellation token, close the form (if not already closing).
        /// </summary>
        public void CloseDialogFromToken()
        {
            // The token callback can run on any thread, so the form is updated on its UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(CloseDialogFromToken));
                return;
            }

            // A result already set, such as Cancel from the button, is kept.
            if (DialogResult == DialogResult.None)
                DialogResult = DialogResult.Abort;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ExternalLoginDialog));
            _infoLabel = new Label();
            _cancelButton = new Button();
            SuspendLayout();
            // 
            // _infoLabel
            // 
            resources.ApplyResources(_infoLabel, "_infoLabel");
            _infoLabel.Name = "_infoLabel";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // ExternalLoginDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(_cancelButton);
            Controls.Add(_infoLabel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExternalLoginDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }
    }
}
