/*
 * Maps a ProjectResolutionAction to the tooltip sentence describing what applying it will do to
 * the device in the project. It covers the same cases as the image converter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.BririNia.Converters
{
    [ValueConversion(typeof(ProjectResolutionAction), typeof(string))]
    internal class ProjectResolutionActionToToolTipTextConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProjectResolutionAction resolutionAction)
            {
                switch (resolutionAction)
                {
                    case ProjectResolutionAction.Ok:
                        return "No action required to the device.";
                    case ProjectResolutionAction.Add_unknown_device:
                        return "The device will be added to the project.";
                    case ProjectResolutionAction.Remove_module:
                        return "The device will be removed from the project.";
                    case ProjectResolutionAction.Replace_unknown_device:
                        return "The device will be updated to the latest version.";
                    case ProjectResolutionAction.Replace_module:
                        return "The current device will replaced by the new online device.";
                    case ProjectResolutionAction.Out_of_Scope:
                        return "There is no matching device definition file available for the found device.";
                    default:
                        // An undefined action value throws ArgumentOutOfRangeException instead of
                        // returning text.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // A value that is not a ProjectResolutionAction, null included, gets the Remove_module
            // text. The image converter shows the Blocked icon for the same input.
            return "The device will be removed from the project.";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing keeps the source untouched, so the tooltip binding works in one
            // direction only.
            return Binding.DoNothing;
        }
    }
}
