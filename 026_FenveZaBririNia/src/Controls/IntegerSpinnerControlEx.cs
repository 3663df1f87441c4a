using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.BririNia.Controls
{
    /// <summary>
    /// This SpinnerBox is used because the value of this control can be set with the keyboard,
    /// and after that increasing or decreasing it with mouse buttons is possible beyond the minimum/maximum value limits.
    /// This class checks the value from the textbox after each key press, and adjusting it to reside in the limits,
    /// if necessary.
    /// </summary>
    public class IntegerSpinnerControlEx : IntegerSpinnerControl
    {
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // If the template has no text box by this name, no clamping happens.
            if (Template.FindName("PART_text1", this) is TextBox tb)
            {
                // Text that does not parse, such as empty or a lone minus sign, is left as typed.
                if (int.TryParse(tb.Text, out int tbvalue))
                {
                    if (tbvalue > MaximumValue)
                    {
                        tb.Text = MaximumValue.ToString();
                        // Moves the caret to the end after the replacement so typing continues
                        // after the clamped value.
                        tb.CaretIndex = tb.Text.Length;
                    }
                    else if (tbvalue < MinimumValue)
                    {
                        tb.Text = MinimumValue.ToString();
                        tb.CaretIndex = tb.Text.Length;
                    }
                }
            }
            // Runs after clamping so the base control sees the corrected text.
            base.OnKeyUp(e);
        }
    }
}
