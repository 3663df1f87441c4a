using System.Windows;

namespace FenveZa.ElreVia.DralaTia.ViewModel
{
    /// <summary>
    /// Base of the view models behind a <see cref="View.WindowView"/>: knows its view, closes it
    /// as a modal dialog and hears when it has closed.
    /// </summary>
    public abstract class BaseViewModel : Observable
    {
        /// <summary>
        /// The view this view model is the data context of; null until a view takes it.
        /// </summary>
        public FrameworkElement View { get; set; }

        /// <summary>
        /// Closes the view, shown as a modal dialog, with the dialog result given.
        /// </summary>
        protected void CloseModal(bool? dialogResult)
        {
            if (View is Window window)
            {
                window.DialogResult = dialogResult;
            }
        }

        /// <summary>
        /// Called once the view has closed.
        /// </summary>
        public virtual void OnClosed()
        {
        }
    }
}
