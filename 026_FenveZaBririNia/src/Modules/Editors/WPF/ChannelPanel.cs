using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.BririNia.Controls;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The layout the module configuration views share: the module's title, a line about the
    /// module, then one row for each channel.
    /// </summary>
    internal static class ChannelPanel
    {
        public static UIElement Create(WpfBaseControl view, int numberOfChannels, Func<int, UIElement> channelSettings, string moduleLine = null)
        {
            var title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(WpfBaseControl.Title)) { Source = view });
            var panel = new StackPanel();
            panel.Children.Add(title);
            if (moduleLine != null)
            {
                panel.Children.Add(new TextBlock { Text = moduleLine, Margin = new Thickness(4) });
            }
            for (int channel = 1; channel <= numberOfChannels; channel++)
            {
                panel.Children.Add(Row(new TextBlock { Text = $"Channel {channel}", Width = 80 }, channelSettings(channel)));
            }
            return new ScrollViewer { Content = panel };
        }

        public static StackPanel Row(params UIElement[] elements)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4, 2, 4, 2) };
            foreach (var element in elements)
            {
                row.Children.Add(element);
            }
            return row;
        }

        public static ComboBox Choice<T>(T[] options)
        {
            return new ComboBox { ItemsSource = options, SelectedIndex = 0, MinWidth = 120, Margin = new Thickness(4, 0, 0, 0) };
        }
    }
}
