using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Factories
{
    /// <summary>
    /// Modal hosted control that also supports step navigation.
    /// </summary>
    public interface IWizardHostedControl : IModalHostedControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Can you move to another page in this wizard?
        /// </summary>
        bool CanMoveForward();

        /// <summary>
        /// Can you go back to the last step in this wizard?
        /// </summary>
        bool CanMoveBack();

        /// <summary>
        /// Move to another page in this wizard (perhaps preserving recent entries.
        /// Return true if successful.
        /// </summary>
        bool MoveForward();

        /// <summary>
        /// Go back to the last step in this wizard (perhaps reverting after modalDialog cancel.
        /// Return true if successful.
        /// </summary>
        bool MoveBack();

        /// <summary>
        /// Navigate to a lable on the wizard.
        /// </summary>
        bool Move(string id);

    }
}
