/*
 * Builds the shared layout of a module's configuration view and moves its channel choices to and
 * from the module's stored settings. A view calls Choice for each combo box it makes, in a fixed
 * order, and passes that same list to Show and Save. Position i in the list is byte i of the
 * stored settings, so the order of the Choice calls fixes the layout of the stored bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.WinForms;
using FenveZa.BririNia.StartUpParameters.Parameters.Providers;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The layout the module configuration views share: the module's title, a line about the
    /// module, then one row for each channel. The views' choices show and save the module's settings,
    /// in their order, where the module keeps them (ModuleConfigurationParameters).
    /// </summary>
    internal static class ChannelPanel
    {
        public static UIElement Create(WpfBaseControl view, int numberOfChannels, Func<int, UIElement> channelSettings, string moduleLine = null)
        {
            var title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
            // The heading is bound rather than copied, so it follows later changes to the view's
            // Title.
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(WpfBaseControl.Title)) { Source = view });
            var panel = new StackPanel();
            panel.Children.Add(title);
            if (moduleLine != null)
            {
                panel.Children.Add(new TextBlock { Text = moduleLine, Margin = new Thickness(4) });
            }
            // Channels are numbered from 1, and that number is what channelSettings receives; with
            // zero channels only the heading and the optional module line show.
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

        public static ComboBox Choice<T>(List<ComboBox> choices, T[] options)
        {
            var choice = new ComboBox { ItemsSource = options, SelectedIndex = 0, MinWidth = 120, Margin = new Thickness(4, 0, 0, 0) };
            choices.Add(choice);
            return choice;
        }

        public static void Show(ModuleConfigurationEditorBase editor, List<ComboBox> choices)
        {
            // A missing settings array counts as empty, and the loop stops at the shorter of the
            // two lists: three stored bytes with four choices set the first three, and the fourth
            // keeps the index 0 that Choice gave it.
            byte[] settings = new ModuleConfigurationParameters().GetChannelSettings(editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false)) ?? new byte[0];
            for (int i = 0; i < settings.Length && i < choices.Count; i++)
            {
                choices[i].SelectedIndex = settings[i];
            }
        }

        public static void Save(ModuleConfigurationEditorBase editor, List<ComboBox> choices)
        {
            // Writes one byte per choice, in list order, so the stored array always has as many
            // bytes as the view has choices.
            new ModuleConfigurationParameters().SetChannelSettings(editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, true), choices.Select(choice => (byte)choice.SelectedIndex).ToArray());
        }
    }
}
