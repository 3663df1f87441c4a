using System;
using FenveZa.ElreVia.Common.ViewModel;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.ViewModel
{
    /// <summary>
    /// Base of the view models that stand for one object of the project (the network, a link
    /// device, a link): its meta object, the name shown for it and its tooltip.
    /// </summary>
    public abstract class WrappedObjectViewModelBase : ViewModelBase, IDisposable
    {
        public abstract IMetaObject MetaObject { get; }

        public virtual string DisplayName => MetaObject?.Name;

        /// <summary>The tooltip shown for the object; its name unless a view model shows more.</summary>
        public virtual object Tooltip { get { return DisplayName; } protected set { } }

        /// <summary>Raised for a property of this view model from outside, e.g. by a view model that
        /// changed a value this one shows.</summary>
        internal new void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        public virtual void Dispose()
        {
        }
    }
}
