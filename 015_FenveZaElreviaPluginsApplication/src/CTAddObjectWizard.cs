using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Wizard pages raise UserEntryCompleted once input is done; CanClose gates closing.
    /// </summary>
    public interface ICTAddObjectWizard
    {
        event EventHandler<EventArgs> UserEntryCompleted;
        bool CanClose { get; }
    }

    public interface IAddObjectWizardButtonModifier
    {
        /// <summary>
        /// Text to change the 'Next' button text to
        /// </summary>
        string AcceptButtonText { get; }

        /// <summary>
        /// Text to change the 'Cancel' button text to
        /// </summary>
        string CancelButtonText { get; }

        /// <summary>
        /// Lets a page hide the accept or cancel button independently of its text.
        /// </summary>
        bool ShowAcceptButton { get; }
        bool ShowCancelButton { get; }

    }
}
