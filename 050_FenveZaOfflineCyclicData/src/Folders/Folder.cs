/*
 * Represents a tree folder that is itself the list of its child items. It raises PropertyChanged
 * when its name, expansion or selection changes, so a bound view can follow it. LinksFolder fills
 * itself once, in its constructor, with the link view models whose sync and publishing flags both
 * match the given values. Later flag changes do not move items between folders.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Folders
{
    public class Folder : List<IFolderItem>, IFolderItem, INotifyPropertyChanged
    {
        private string _displayName;
        private bool _isExpanded;
        /// <summary>
        /// Nullable so the selection can hold a third, indeterminate state besides true and false.
        /// </summary>
        private bool? _isSelected;

        public string DisplayName {
            get => _displayName;
            private set
            {
                // Returning early on an equal value keeps repeated sets from raising the event
                // again.
                if(_displayName == value)
                {
                    return;
                }

                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if(_isExpanded == value)
                {
                    return;
                }
                
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public bool? IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public Folder(string name, bool expand)
        {
            // No handler can be attached yet, so these assignments raise no visible
            // PropertyChanged.
            DisplayName = name;
            IsExpanded = expand;
        }

        public override string ToString()
        { return DisplayName; }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LinksFolder : Folder
    {
        /// <summary>
        /// The title depends only on isSync, so a publishing and a non-publishing folder with the
        /// same sync flag share one name.
        /// </summary>
        internal LinksFolder(bool isSync, bool isPublish, IEnumerable<CyclicLinkViewModel> links) : base(isSync ? "Synchronized" : "Cyclic", true)
        {
            foreach (var link in links)
            {
                // Both flags must match; for example, isSync false and isPublish true keeps only
                // non-sync links that publish.
                if (link.IsSync == isSync && link.IsPublishing == isPublish)
                {
                    Add(link);
                }
            }
        }
    }
}
