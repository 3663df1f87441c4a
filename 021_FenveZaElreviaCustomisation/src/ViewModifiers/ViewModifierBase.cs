using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Views;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
    /// <summary>
    /// Base implementation for any class that is designed to modify views in some way when
    /// loaded.
    /// </summary>
    /// <remarks>
    /// The SupportedViewGuids and SupportedViewModes are overridden in the child class to 
    /// specify which view modification is required and to which views. Many view modifiers only
    /// apply actions to a view once - it is usually easier and more predictable when trying to 
    /// apply <i>multiple</i> different modifications in one class to only be applied to views. 
    /// For example to modify the base SoftMotionGeneralAxisPTP view (dialog) to add some 
    /// extra behaviour each time it is opened, ViewOpening mode shouldn't be used as it only
    /// gets called the first time a view gets opened. Instead we would use the ViewOpened 
    /// mode which gets called each time.
    /// </remarks>
    public abstract class ViewModifierBase : IViewModifier
    {
        #region IViewModifier
        /// <summary>
        /// Display modes that this modifier wants to apply to its targetted views.
        /// I.e. Should the view be modified when it it opened for the first time, or 
        /// every time it is opened?
        /// </summary>
        public abstract ViewModifyMode ViewModifyMode { get; }
        /// <summary>
        /// Guids for the views that this modifier is going to modify.
        /// </summary>
        /// <remarks>
        /// Must be overriden in child class and is 
        /// used in the ViewModificationManager to associate modifiers with IViews as they
        /// are opened.
        /// </remarks>
        public abstract List<Guid> SupportedViewGuids { get; }
        #endregion IViewModifier

        #region Destructors
        /// <summary>
        /// Disposes of the object's fields
        /// </summary>
        protected abstract void OnDispose(bool disposing);
        /// <summary>
        /// Finalizer.
        /// </summary>
        ~ViewModifierBase()
        { 
            // Runs only from the finalizer, so OnDispose receives false and must not touch other
            // managed objects, which may already have been finalized.
            this.Dispose(false);
        }
        /// <summary>
        /// Optional property to set which view types this modifier should be applying to.
        /// NOT used by the ViewModificationManager - SupportedViewGuids is used instead.
        /// This is left here as an example to be used in the static analysis version of this class.
        /// There, it can be used to define which IObjectEditorControls need to be evaluated for
        /// potential modifiers depending on typename by IViewHandlerExtendedObjectEditorControl.CanHandle().
        /// </summary>
        public virtual List<string> SupportedViewTypes
        {
            // Returns a new empty list on every read, so callers adding to it change nothing; an
            // override must return a non-null list.
            get { return new List<string>(); }
        }
        /// <summary>
        /// Overload to support cleardown.
        /// </summary>
        /// <param name="disposing">Flag to determine whether this overload should perform cleardown.</param>
        private void Dispose(bool disposing)
        {
            // All cleanup runs through OnDispose; the disposing flag tells the child class whether
            // managed fields may still be released.
            this.OnDispose(disposing);
        }
        /// <summary>
        /// Cleans up resource references
        /// </summary>
        public void Dispose()
        {
            // Managed cleanup runs first; suppressing finalization afterwards stops the finalizer
            // from calling OnDispose a second time.
            this.Dispose(true);
            // Without this, OnDispose would run again on the finalizer thread after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ViewModifierBase()
        {
        }
        /// <summary>
        /// Performs any required view modification.
        /// Must be overridden.
        /// </summary>
        public abstract void ModifyView(IView view);
    }
}
