using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Views;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
    /// <summary>
    /// Interface that defines what properties and methods a view modifier must
    /// implement.
    /// </summary>
    public interface IViewModifier : IDisposable
    {
        /// <summary>
        /// Display modes that this modifier wants to apply to its targetted views.
        /// I.e. Should the view be modified when it it opened for the first time, or 
        /// every time it is opened?
        /// </summary>
        ViewModifyMode ViewModifyMode { get; }
        /// <summary>
        /// Guids for the views that this modifier is going to modify.
        /// </summary>
        /// <remarks>
        /// Used in the ViewModificationManager to associate modifiers with IViews as they
        /// are opened.
        /// </remarks>
        List<Guid> SupportedViewGuids { get; }
        /// <summary>
        /// Optional property to set which view types this modifier should be applying to.
        /// NOT used by the ViewModificationManager - SupportedViewGuids is used instead.
        /// This is left here as an example to be used in the static analysis version of this class.
        /// There, it can be used to define which IObjectEditorControls need to be evaluated for
        /// potential modifiers depending on typename by IViewHandlerExtendedObjectEditorControl.CanHandle();
        /// </summary>
        List<string> SupportedViewTypes { get; }
        /// <summary>
        /// Performs view modification.
        /// </summary>
        void ModifyView(IView view);
    }

    /// <summary>
    /// Enum to define modes for when a view should be modified depending on what is required for
    /// the specific modification task to perform a modification.
    /// </summary>
    [Flags]
    public enum ViewModifyMode
    {
        /// <summary>
        /// Flags values, so a modifier can request both modes as ViewOpening | ViewOpened, giving
        /// 3.
        /// </summary>
        ViewOpening = 1,
        /// <summary>
        /// This mode is the one to use for modifications that must be reapplied on each open.
        /// </summary>
        ViewOpened = 2,
        /// <summary>
        /// Before the view is shown (the frame's ViewOpening).
        /// </summary>
        OnBeforeShow = ViewOpening,
        /// <summary>
        /// Once the view is open (the frame's ViewOpened).
        /// </summary>
        OnCreate = ViewOpened,
        /// <summary>
        /// Once the view is open, its pages loaded.
        /// </summary>
        Lazy = ViewOpened,
        /// <summary>
        /// Reworks the open view.
        /// </summary>
        Modify = ViewOpened,
        /// <summary>
        /// At the first of the two: before the view is shown, or once it is open.
        /// </summary>
        Scope = ViewOpening | ViewOpened,
    }
}
