/*
 * Provides named view-model items whose names are always made valid. Names passed to the
 * constructor or the Name setter that fail the project's validity check are replaced with a valid
 * form. The constructor also stores that cleaned name as the original name. Each item also carries
 * a description, a tooltip object, a rename flag and a parent link. Every setter raises a change
 * notification only when the value differs.
 */
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.ElreVia.Common.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels
{
    public class NamedObjectViewModel : ViewModelBase
    {
        private string _name;
        private string _description;
        private object _toolTip;
        private bool _canRename;
        private string _originalName;
        private NamedObjectViewModel _parent;

        /// <summary>
        /// Gets or sets the Name of item.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The check compares the raw value, before it is made valid.
                if (value == _name) return;

                string workingValue = value;
                if (!ProjectHelper.IsValidObjectName(workingValue))
                {
                    workingValue = ProjectHelper.MakeObjectNameValid(workingValue);
                }
                _name = workingValue;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string OriginalName
        {
            get
            {
                return _originalName;
            }
            protected set
            {
                if (value == _originalName) return;
                _originalName = value;
                OnPropertyChanged(nameof(OriginalName));
            }
        }
        


        public bool CanRename
        {
            get
            {
                return _canRename;
            }

            protected set
            {
                if (value == _canRename) return;
                _canRename = value;
                OnPropertyChanged(nameof(CanRename));
            }
        }
        /// <summary>
        /// Gets or sets the Description of item.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// UI Tooltip to display with item.
        /// </summary>
        public object ToolTip
        {
            get
            {
                return _toolTip;
            }

            set
            {
                if (Equals(value, _toolTip)) return;
                _toolTip = value;
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        public NamedObjectViewModel Parent
        {
            get { return _parent; }
            protected set
            {
                // Only derived classes can change the parent.
                if (Equals(value, _parent)) return;
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>
        /// Leaves the name and original name null.
        /// </summary>
        public NamedObjectViewModel()
        {

        }

        public NamedObjectViewModel(string name)
        {
            if (!ProjectHelper.IsValidObjectName(name))
            {
                name = ProjectHelper.MakeObjectNameValid(name);
            }
            // Sets the field directly, so construction raises no Name notification, and stores the
            // same cleaned name as the original name.
            _name = name;
            OriginalName = name;
        }
    }
}
