using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    /// <summary>
    /// A group of the performance cache view ("Application", "Project" or a library path) and its
    /// POUs.
    /// </summary>
    public class PossibleCacheObjectCollectionViewModel : INotifyPropertyChanged
    {
        private bool _isExpanded;

        public PossibleCacheObjectCollectionViewModel(string name, bool isProject)
        {
            Name = name;
            IsProject = isProject;
            Children = new ObservableCollection<PossibleCacheObjectViewModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        /// <summary>True for the application's and the project's groups, false for a library's.</summary>
        public bool IsProject { get; }

        public ObservableCollection<PossibleCacheObjectViewModel> Children { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
                }
            }
        }
    }
}
