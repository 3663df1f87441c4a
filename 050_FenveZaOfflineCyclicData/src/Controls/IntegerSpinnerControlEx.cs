using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.OfflineCyclicData.Controls
{
    /// <summary>
    /// Integer spinner control exposing its increase and decrease buttons
    /// </summary>
    public class IntegerSpinnerControlEx : IntegerSpinnerControl
    {
        private TextBox _textBoxPart;

        public RepeatButton BtnIncrease { get; private set; }
        public RepeatButton BtnDecrease { get; private set; }
        /// <summary>
        /// Hides the base member, so code holding the control as IntegerSpinnerControl reads the
        /// base value, not this flag.
        /// </summary>
        public new bool LostFocusValueChange { get; private set; }

        public override void OnApplyTemplate()
        {
  
            // FindName returns null when the template has no part of that name, so these three may
            // stay null.
            BtnIncrease = Template.FindName("PART_IncreaseButton", this) as RepeatButton;
            BtnDecrease = Template.FindName("PART_DecreaseButton", this) as RepeatButton;
            _textBoxPart = Template.FindName("PART_text1", this) as TextBox;

      
        
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Validate and refresh the spinner in case textbox contains a valid number but a change has not been registered.
        /// </summary>
        public void ValidateRefresh()
        {
            // Only text that parses as an int and differs from Value is registered as Value;
            // unparsable text is left unchanged.
            if (_textBoxPart != null && int.TryParse(_textBoxPart.Text, out var  val))
            {
                if (val != Value)
                {
                    Value = val;
                }
            }
        }

        /// <summary>
        /// This is needed for the case where lost focus to above componente causes it to close (combobox like)
        /// and the value has not been registered yet.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // True only while the base handler runs, so anything it triggers can tell that the
            // change came from losing focus.
            LostFocusValueChange = true;
            base.OnLostKeyboardFocus(e);
            //Trick: force updating the binding source only after the binding change has completed, so it's available
            LostFocusValueChange = false;

        }
    }
}
