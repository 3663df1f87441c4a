/*
 * Declares an enumeration with four values: Minimize, Maximize, Close and Custom.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Elrevia.Common.CustomControls
{
    public enum MetroImageButtonStyle
    {
        Minimize,
        Maximize,
        Close,
        Custom
    }
}
