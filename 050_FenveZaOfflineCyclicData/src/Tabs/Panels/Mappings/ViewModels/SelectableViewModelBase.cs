namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels
{
    using System.Runtime.CompilerServices;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels;
    using FenveZa.OfflineCyclicData.Properties;

    /// <summary>
    /// Provides a common data model to be used by viewmodels that associate an object
    /// with a Isselected property (for use with the visualization control).
    /// </summary>
    public class SelectableViewModelBase : NamedObjectViewModel
    {
        /// <summary>
        /// A backing field for the <see cref="IsSelected"/> property.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// A backing field for the <see cref="IsSelectable"/> property.
        /// </summary>
        private bool _isSelectable;

        /// <summary>
        /// A backing field for the <see cref="CanSelect"/> property.
        /// </summary>
        private bool _canSelect;

        /// <summary>
        /// Gets or sets a value indicating whether the current object IsSelected.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                // The equality guard stops redundant notifications, so two-way bindings that write
                // back the same value do not loop.
                if (value == this._isSelected)
                {
                    return;
                }

                this._isSelected = value;
                // nameof keeps the notified name in step with a renamed property.
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this current object can be selected by users.
        /// </summary>
        public virtual bool CanSelect
        {
            get
            {
                return this._canSelect;
            }

            // CanSelect and IsSelected are independent here; IsSelected can be set true even while
            // CanSelect is false.
            set
            {
                if (value == this._canSelect)
                {
                    return;
                }

                this._canSelect = value;
                this.OnPropertyChanged(nameof(this.CanSelect));
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsSelectable.
        /// </summary>
        public bool IsSelectable
        {
            get
            {
                return this._isSelectable;
            }

            // Only derived classes set IsSelectable, while any caller may set CanSelect. Nothing
            // here links the two flags.
            protected set
            {
                if (value == this._isSelectable)
                {
                    return;
                }

                this._isSelectable = value;
                this.OnPropertyChanged(nameof(this.IsSelectable));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableViewModelBase" /> class.
        /// </summary>
        public SelectableViewModelBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableViewModelBase" /> class from the specified <paramref name="name" />.
        /// </summary>
        /// <param name="name">The name containing the property information.</param>
        public SelectableViewModelBase(string name)
            : base(name)
        {
        }
    }
}
