// Stand-in for the maker's WPF control library (FenveZa.Common.WPFCustomControls): the integer spinner.
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>An integer entry with increase and decrease buttons; its value binds two-way.</summary>
    public class IntegerSpinnerControl : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int),
            typeof(IntegerSpinnerControl), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>True while a value change comes from the control losing focus.</summary>
        public bool LostFocusValueChange { get; protected set; }
    }
}
