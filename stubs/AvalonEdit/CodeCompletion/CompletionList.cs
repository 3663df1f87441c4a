// Stand-in for the AvalonEdit text editor library: the list of a completion window: its entries, the
// one selected, and the request to insert it.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public class CompletionList : ListBox
    {
        public CompletionList()
        {
            ItemsSource = CompletionData;
            MouseDoubleClick += (s, e) => RequestInsertion(e);
        }

        public ObservableCollection<ICompletionData> CompletionData { get; } = new ObservableCollection<ICompletionData>();

        public event EventHandler InsertionRequested;

        /// <summary>Selects the first entry whose text starts with the given text (any case), or none.</summary>
        public void SelectItem(string text)
        {
            SelectedItem = CompletionData.FirstOrDefault(data => data.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase));
            if (SelectedItem != null)
                ScrollIntoView(SelectedItem);
        }

        public void RequestInsertion(EventArgs e)
        {
            InsertionRequested?.Invoke(this, e);
        }
    }
}
