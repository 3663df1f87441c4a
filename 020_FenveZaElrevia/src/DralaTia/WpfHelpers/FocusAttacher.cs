using System.Windows;

namespace FenveZa.ElreVia.DralaTia.WpfHelpers
{
    /// <summary>
    /// Custom dependency property for forcefully setting a <see cref="UIElement"/> to focused
    /// </summary>
    public class FocusAttacher
    {
        /// <summary>
        /// Retrieves the value of the attached <see cref="DependencyProperty"/> (currently set to 'Focused')
        /// </summary>
        /// <param name="d">An element that's dependant of an XAML window</param>
        /// <returns></returns>
        public static bool GetFocus(DependencyObject d) => (bool)d.GetValue(FocusProperty);
        
        /// <summary>
        /// Sets the value of the attached <see cref="DependencyProperty"/> (currently set to 'Focused')
        /// </summary>
        /// <param name="d">An element that's dependant of an XAML window</param>
        /// <param name="value">The boolean to set dependancy to</param>
        /// <returns></returns>
        public static void SetFocus(DependencyObject d, bool value) => d.SetValue(FocusProperty, value);
        
        /// <summary>
        /// Defaults to false, focuses the element when set to true
        /// </summary>
        public static readonly DependencyProperty FocusProperty =
              DependencyProperty.RegisterAttached("Focus", typeof(bool), typeof(FocusAttacher), new PropertyMetadata(false, FocusChanged));

        /// <summary>
        /// Static routine the updates the focus
        /// </summary>
        /// <param name="sender">Something that implements UIElement, i.e. a control</param>
        /// <param name="e">Property changed event args that will contain the new attached value</param>
        private static void FocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback only runs when the value changes. To focus the same element again, the
            // value must be set back to false first. A false value never moves focus.
            if ((bool)e.NewValue)
            {
                ((UIElement)sender).Focus();
            }
        }
    }
}
