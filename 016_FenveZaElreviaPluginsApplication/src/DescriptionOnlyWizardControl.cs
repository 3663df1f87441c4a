using System.ComponentModel;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Description only wizard control user control.
    /// Provides information in a label.
    /// </summary>
    public class DescriptionOnlyWizardControl : UserControl, IAddObjectWizardButtonModifier
    {
        #region Private Member Variables

        /// <summary>
        /// Flag showing if we are showing the accept button
        /// </summary>
        private readonly bool _showAcceptButton;

        /// <summary>
        /// Flag showing if we are showing the cancel button
        /// </summary>
        private readonly bool _showCancelButton;

        /// <summary>
        /// accept button text
        /// </summary>
        private readonly string _acceptButtonText;

        /// <summary>
        /// cancel button text
        /// </summary>
        private readonly string _cancelButtonText;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Displays information for the user
        /// </summary>
        private Label _informationLabel;
        /// <summary>
        /// Kept hidden; it holds a list name for callers through NameLabel.
        /// </summary>
        private Label _fastAccessParametersNamelabel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructors to avoid that the emtpy constructor can be called.
        /// </summary>
        private DescriptionOnlyWizardControl()
        {
            // Callers must use the public constructor so that the button settings are always
            // provided.
            InitializeComponent();

            // Fills the wizard page host, whatever size the designer gives the control.
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Creates an instance of the Description Only control with the given parameters.
        /// </summary>
        /// <param name="showAcceptButton">Controls whether the Accept button is shown.</param>
        /// <param name="showCancelButton">Controls whether the Cancel button is shown.</param>
        /// <param name="acceptButtonText">The text that should be displayed on the Accept button.</param>
        /// <param name="cancelButtonText">The text that should be displayed on the Cancel button.</param>
        public DescriptionOnlyWizardControl(bool showAcceptButton, bool showCancelButton, string acceptButtonText, string cancelButtonText) : this()
        {
            // Button settings are fixed at construction; the host reads them through the read-only
            // properties.
            _showAcceptButton = showAcceptButton;
            _showCancelButton = showCancelButton;
            _acceptButtonText = acceptButtonText;
            _cancelButtonText = cancelButtonText;
        }

        #endregion
        
        #region Public Properties
        /// <summary>
        /// Access to list name label. Internal use only.
        /// </summary>
        public Label NameLabel => _fastAccessParametersNamelabel;

        /// <summary>
        /// Get or set the text that is shown to the user.
        /// </summary>
        public string InformationLabelText
        {
            get => _informationLabel.Text;
            set => _informationLabel.Text = value;
        }

        /// <summary>
        /// Gets the text that should be shown on the Accept button.
        /// </summary>

        public string AcceptButtonText =>_acceptButtonText;

        /// <summary>
        /// Gets the text that should be shown on the Cancel button.
        /// </summary>
        public string CancelButtonText => _cancelButtonText;

        /// <summary>
        /// Gets whether the we should show the Accept button.
        /// </summary>
        public bool ShowAcceptButton => _showAcceptButton;

        /// <summary>
        /// Gets whether the we should show the Cancel button.
        /// </summary>
        public bool ShowCancelButton => _showCancelButton;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose.
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._informationLabel = new System.Windows.Forms.Label();
            this._fastAccessParametersNamelabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _informationLabel
            // 
            this._informationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._informationLabel.Location = new System.Drawing.Point(0, 0);
            this._informationLabel.Name = "_informationLabel";
            this._informationLabel.Size = new System.Drawing.Size(339, 159);
            this._informationLabel.TabIndex = 0;
            this._informationLabel.Text = "Info text here";
            // 
            // _fastAccessParametersNamelabel
            // 
            this._fastAccessParametersNamelabel.AutoSize = true;
            this._fastAccessParametersNamelabel.Location = new System.Drawing.Point(3, 120);
            this._fastAccessParametersNamelabel.Name = "_fastAccessParametersNamelabel";
            this._fastAccessParametersNamelabel.Size = new System.Drawing.Size(160, 13);
            this._fastAccessParametersNamelabel.TabIndex = 1;
            this._fastAccessParametersNamelabel.Text = "Hidden label to provide list name";
            this._fastAccessParametersNamelabel.Visible = false;
            // 
            // DescriptionOnlyWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this._fastAccessParametersNamelabel);
            this.Controls.Add(this._informationLabel);
            this.Name = "DescriptionOnlyWizardControl";
            this.Size = new System.Drawing.Size(339, 159);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
