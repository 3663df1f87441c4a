/*
 * Maps a ProjectResolutionAction to the resource URI string of the icon shown for it.
 * ResourceHelper builds the URI from an image file name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.MachineControlStudio.ProjectBuilder;

namespace FenveZa.BririNia.Converters
{
    [ValueConversion(typeof(ProjectResolutionAction), typeof(string))]
    internal class ProjectResolutionActionToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProjectResolutionAction resolutionAction)
            {
                switch (resolutionAction)
                {
                    case ProjectResolutionAction.Ok:
                        return ResourceHelper.CreateResourceUriString("tick.png");
                    case ProjectResolutionAction.Add_unknown_device:
                        return ResourceHelper.CreateResourceUriString("Add.png");
                    case ProjectResolutionAction.Remove_module:
                        return ResourceHelper.CreateResourceUriString("cross.png");
                    case ProjectResolutionAction.Replace_unknown_device:
                    // Both replace actions share the Update icon, although the tooltip converter
                    // gives them different texts.
                    case ProjectResolutionAction.Replace_module:
                        return ResourceHelper.CreateResourceUriString("Update.png");
                    case ProjectResolutionAction.Out_of_Scope:
                        return ResourceHelper.CreateResourceUriString("Blocked.png");
                    default:
                        // An action value outside the listed members throws rather than falling
                        // back to an icon.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Anything that is not a ProjectResolutionAction, including null, gets the same
            // Blocked icon as Out_of_Scope.
            return ResourceHelper.CreateResourceUriString("Blocked.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning Binding.DoNothing leaves the bound source unchanged on any reverse update.
            return Binding.DoNothing;
        }
    }
}
