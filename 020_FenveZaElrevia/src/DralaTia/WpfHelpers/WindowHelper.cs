using FenveZa.MachineControlStudio.Native;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using static FenveZa.MachineControlStudio.Native.User32;

namespace FenveZa.ElreVia.DralaTia.WpfHelpers
{
    /// <summary>
    /// Helper class extending further the WPF Window class
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Make the given WPF window into a dialog like behaviour
        /// </summary>
        /// <param name="window">Requested window by client code</param>
        /// <exception cref="Exception">If the WPF window is not initialised yet properly we throw</exception>
        public static void MakeDialogWindow( Window window )
        {
            // The dialog setup is attached to SourceInitialized, and the check requires
            // InitializeComponent to have run first.
            if( !window.IsInitialized )
            {
                throw new Exception( "MakeDialogWindow() should not be called until after InitializeComponent()." );
            }
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowInTaskbar = false;
            // The minimise and maximise boxes are removed once the HWND exists but before the
            // window is shown.
            window.SourceInitialized += OnDialogSourceInitialised;
        }

        /// <summary>
        /// Set a the owner window of this dialog from a supplied WinForms window handle
        /// </summary>
        /// <param name="windowToOwn">This window's owner window</param>
        /// <param name="hOwnerWnd">Given owner window</param>
        public static void SetOwnerFromHWnd( Window windowToOwn, IntPtr hOwnerWnd )
        {
            // This sets a native owner window, so WPF's Owner property stays null.
            WindowInteropHelper helper = new WindowInteropHelper( windowToOwn )
            {
                Owner = hOwnerWnd
            };
            // CenterOwner cannot be used with an HWND owner, so the centring is done here instead.
            if( !windowToOwn.IsVisible &&  // We're not visible yet, will we need to handle centering ourselves
                windowToOwn.WindowStartupLocation == WindowStartupLocation.CenterOwner ) // WPF's default method doesn't work here
            {
                if( windowToOwn.IsLoaded ) // Too late to attach to Loaded, we just do the centering now
                {
                    CentreWindowInNonWpfOwner( hOwnerWnd, windowToOwn );
                }
                else // Do WPF centering on-load, using the non-WPF owner's coordinates and size.
                {
                    // Switching to Manual stops WPF applying its own startup position on top of
                    // the centring done on Loaded.
                    windowToOwn.WindowStartupLocation = WindowStartupLocation.Manual; // do it ourselves on-load
                    windowToOwn.Loaded += OnNonWpfOwnedWindowLoaded;
                }
            }
        }

        /// <summary>
        /// Try to get an active WPF window instance
        /// </summary>
        /// <param name="activeWindow"></param>
        /// <returns></returns>
        public static bool TryGetActiveWindow( out Window activeWindow )
        {
            activeWindow = null;
            // If several windows report being active, the last one in the collection is returned.
            foreach( Window window in Application.Current.Windows )
            {
                if( window.IsActive )
                    activeWindow = window;
            }
            return activeWindow != null;
        }

        /// <summary>
        /// Method to handle a window that wants to behave like a dialog 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnDialogSourceInitialised( object sender, EventArgs e )
        {
            if( sender is Window window )
            {
                IntPtr hWnd = new WindowInteropHelper( window ).Handle;
                WS value = ( WS )GetWindowLong( hWnd, GWL.GWL_STYLE );
                // Only the minimise and maximise bits are cleared; all other style bits are kept.
                value &= ~( WS.MINIMIZEBOX | WS.MAXIMIZEBOX ); // Remove minimise and maximise boxes from the window
                SetWindowLong( hWnd, GWL.GWL_STYLE, ( int )value );
            }
        }

        /// <summary>
        /// A non WPF based owner window handle that's to be attached to a WPF Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnNonWpfOwnedWindowLoaded(object sender, EventArgs e)
        {
            // do the non-WPF Owner centering now, during Loaded
            if (sender is Window windowToOwn)
            {
                Debug.Assert(windowToOwn.WindowStartupLocation == WindowStartupLocation.Manual,
                    "Only Manual style windows can use Non WPF centering.");
                // The handler unsubscribes itself so that the centring happens only on the first
                // Loaded.
                windowToOwn.Loaded -= OnNonWpfOwnedWindowLoaded;
                WindowInteropHelper helper = new WindowInteropHelper(windowToOwn);
                // The owner is read back from the native window, because the handle passed to
                // SetOwnerFromHWnd is not stored.
                IntPtr hLastWpfParent = GetWindow(helper.EnsureHandle(), GW.OWNER);
                if (hLastWpfParent != IntPtr.Zero)
                {
                    CentreWindowInNonWpfOwner(hLastWpfParent, windowToOwn);
                }
            }
        }

        /// <summary>
        /// Centers the WPF window - with no assumption on how it's positioned in screen - with respect to its non-WPF owner window
        /// </summary>
        /// <param name="hOwnerHandle"></param>
        /// <param name="ownedWindow"></param>
        private static void CentreWindowInNonWpfOwner( IntPtr hOwnerHandle, Window ownedWindow )
        {
            RECT ownerRect;
            ownerRect = default( RECT );
            // If the owner rectangle cannot be read, the window's position is left unchanged.
            if( GetWindowRect( hOwnerHandle, ref ownerRect ) )
            {
                // To be resolution independent we need WPF transform-from-device to convert between physical pixels and WPF device units.
                PresentationSource source = PresentationSource.FromDependencyObject( ownedWindow );
                if( source != null )
                {
                    // GetWindowRect returns physical pixels, which are converted to WPF units.
                    // Example: at 150% scaling, 1500 px becomes 1000 units.
                    System.Windows.Media.Matrix m = source.CompositionTarget.TransformFromDevice;
                    Point topLeft = m.Transform( new Point( ownerRect.Left, ownerRect.Top ) );
                    Point bottomRight = m.Transform( new Point( ownerRect.Right, ownerRect.Bottom ) );
                    double ownerWidth = bottomRight.X - topLeft.X;
                    double ownerHeight = bottomRight.Y - topLeft.Y;

                    // ActualWidth and ActualHeight are only meaningful once the window is laid
                    // out, which is why this runs on Loaded or after loading.
                    ownedWindow.Left = topLeft.X + ( ( ownerWidth - ownedWindow.ActualWidth ) * 0.5 );
                    ownedWindow.Top = topLeft.Y + ( ( ownerHeight - ownedWindow.ActualHeight ) * 0.5 );
                }
            }
        }
    }
}
