/*
 * A templated control that shows up to three header values, an optional header element and one
 * main element. It has no logic of its own; all layout comes from its default style. Because
 * Control is the content property, an element placed inside a HeaderedPanel in XAML becomes its
 * Control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenveZa.OfflineCyclicData.Controls
{
    [ContentProperty("Control")]
    public class HeaderedPanel : Control
    {
        static HeaderedPanel()
        {
            // Header1 to Header3 are typed as object, so any value can be bound to them, and the
            // template decides how each one is shown.
            Header1Property = DependencyProperty.Register(
                "Header1",
                typeof (object),
                typeof (HeaderedPanel),
                new PropertyMetadata(null));

            Header2Property = DependencyProperty.Register(
                "Header2",
                typeof (object),
                typeof (HeaderedPanel),
                new PropertyMetadata(null));

            Header3Property = DependencyProperty.Register(
                "Header3",
                typeof (object),
                typeof (HeaderedPanel),
                new PropertyMetadata(null));

            // HeaderControl and Control are typed as FrameworkElement, so only UI elements can be
            // assigned to them.
            HeaderControlProperty = DependencyProperty.Register(
                "HeaderControl",
                typeof (FrameworkElement),
                typeof (HeaderedPanel),
                new PropertyMetadata(null));
            
            ControlProperty = DependencyProperty.Register(
                "Control",
                typeof (FrameworkElement),
                typeof (HeaderedPanel),
                new PropertyMetadata(null));

            // Without this override the control would keep the base Control style and render
            // nothing. It makes WPF look up a style keyed by HeaderedPanel instead.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (HeaderedPanel), 
                new FrameworkPropertyMetadata(typeof (HeaderedPanel)));
        }

        public static readonly DependencyProperty Header1Property;
        public static readonly DependencyProperty Header2Property;
        public static readonly DependencyProperty Header3Property;
        public static readonly DependencyProperty HeaderControlProperty;
        public static readonly DependencyProperty ControlProperty;

        public FrameworkElement Control
        {
            get { return (FrameworkElement)GetValue(ControlProperty); }
            set { SetValue(ControlProperty, value); }
        }

        public FrameworkElement HeaderControl
        {
            get { return (FrameworkElement)GetValue(HeaderControlProperty); }
            set { SetValue(HeaderControlProperty, value); }
        }

        public object Header1
        {
            get { return GetValue(Header1Property); }
            set { SetValue(Header1Property, value); }
        }

        public object Header2
        {
            get { return GetValue(Header2Property); }
            set { SetValue(Header2Property, value); }
        }

        public object Header3
        {
            get { return GetValue(Header3Property); }
            set { SetValue(Header3Property, value); }
        }
    }
}
