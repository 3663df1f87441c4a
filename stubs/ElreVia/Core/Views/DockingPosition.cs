// Stand-in for the host platform: where a view may be docked in the frame.
using System;

namespace _3S.ElreVia.Core.Views
{
    [Flags]
    public enum DockingPosition
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        Floating = 16,
        Float = Floating,
        /// <summary>In the middle of the main window, as an editor.</summary>
        Document = 32,
        /// <summary>Inside another view's control.</summary>
        Control = 64,
        /// <summary>Docked to a side of the main window.</summary>
        Docked = 128,
        /// <summary>In the middle of the main window.</summary>
        Center = Document,
        All = Left | Right | Top | Bottom | Floating | Document,
        /// <summary>Not docked: a window of its own.</summary>
        NotDockable = 256,
    }
}
