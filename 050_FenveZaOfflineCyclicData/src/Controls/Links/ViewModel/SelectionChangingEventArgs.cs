using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// Custom event arguments class for the SelectionChanging event.
    /// </summary>
    public class SelectionChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionChangingEventArgs"/> class.
        /// </summary>
        /// <param name="oldSelection">The old selection.</param>
        /// <param name="newSelection">The new selection.</param>
        public SelectionChangingEventArgs(object oldSelection, object newSelection)
        {
            // Either selection may be null; the values are only stored as given.
            this.Old = oldSelection;
            this.New = newSelection;
        }

        /// <summary>
        /// Gets the old selection.
        /// </summary>
        public object Old { get; private set; }

        /// <summary>
        /// Gets the new selection.
        /// </summary>
        public object New { get; private set; }
    }
}
