/*
 * A text box that puts its DefaultName back whenever its text becomes empty, so the user can clear
 * the field but cannot leave it blank while DefaultName holds a value.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.OfflineCyclicData.Controls
{
    public class DefaultNameTextBox : TextBox
    {
        public static readonly DependencyProperty DefaultNameProperty = DependencyProperty.Register("DefaultName", typeof(string), typeof(DefaultNameTextBox),new PropertyMetadata(null));
        public string DefaultName
        {
            get
            {
                return (string) GetValue(DefaultNameProperty);
            }
            set
            {
                SetValue(DefaultNameProperty, value);
            }
        }

        public DefaultNameTextBox()
        {
            TextChanged += DefaultNameTextBox_TextChanged;
        }

        private void DefaultNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text here raises TextChanged again. On that second pass the text is the
            // non-empty default, so the handler stops.
            if (string.IsNullOrEmpty(Text))
            {
                Text = DefaultName;
            }
        }
    }
}
