/*
 * A templated control that holds a LinkStatus value, null by default, in a dependency property for
 * its template to bind, and registers its own default style key so that a theme style targeted at
 * LinkStatusBitControl is applied.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.Monitoring;

namespace FenveZa.OfflineCyclicData.Controls
{
    internal class LinkStatusBitControl : Control
    {
        public static readonly DependencyProperty LinkStatusProperty = DependencyProperty.Register(nameof(LinkStatus), typeof(LinkStatus), typeof(LinkStatusBitControl), new PropertyMetadata(null));
       
        static LinkStatusBitControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkStatusBitControl),
                new FrameworkPropertyMetadata(typeof(LinkStatusBitControl)));
        }
     
        public LinkStatus LinkStatus
        {
            get
            {
                return (LinkStatus)GetValue(LinkStatusProperty);
            }
            set
            {
                SetValue(LinkStatusProperty, value);
            }
        }
    }
}
