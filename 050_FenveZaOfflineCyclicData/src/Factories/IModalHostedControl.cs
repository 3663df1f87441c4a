using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Factories
{
    public delegate void CloseDelegate(object sender, bool result);
    /// <summary>
    /// Contract for a control shown inside a modal host window.
    /// </summary>
    public interface IModalHostedControl : INotifyPropertyChanged
    {
        /// <summary>
        /// Form title to display at the top of the modal window
        /// </summary>
        string FormTitle { get; }

        void SetObject(int handle, System.Guid objectguid);
        void Reload();

        bool CanSave();
        /// <summary>
        /// commit selects whether the save is final.
        /// </summary>
        void Save(bool commit);

        void CloseHostWindow(bool result);
        /// <summary>
        /// Raised with the dialog result when the host window should close.
        /// </summary>
        event CloseDelegate Close;
    }
}
