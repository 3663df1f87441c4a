using System;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
    /// <summary>
    /// The link canvas's selection before and after a change.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object oldSelection, object newSelection)
        {
            OldSelection = oldSelection;
            NewSelection = newSelection;
        }

        public object OldSelection { get; private set; }

        public object NewSelection { get; private set; }
    }
}
