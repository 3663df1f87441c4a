/*
 * Extends Expander with a bindable ImageSource dependency property, null by default, and gives the
 * control its own default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenveZa.OfflineCyclicData.Controls
{
    public class ImageExpander : Expander
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(nameof(ImageSource), typeof(ImageSource), typeof(ImageExpander), new PropertyMetadata(null));
       
        static ImageExpander()
        {
            // Without this override the control would keep Expander's default style key and pick
            // up Expander's theme style instead of one keyed to ImageExpander.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageExpander),
                new FrameworkPropertyMetadata(typeof(ImageExpander)));
        }

        public ImageSource ImageSource
        {
            get
            {
                return (ImageSource)GetValue(ImageSourceProperty);
            }
            set
            {
                SetValue(ImageSourceProperty, value);
            }
        }
    }
}
