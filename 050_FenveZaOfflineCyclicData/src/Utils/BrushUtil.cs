/*
 * Maps an indicator level to a solid colour brush looked up in the running application's
 * resources, with an optional lighter variant. Level None skips the lookup and returns a fixed
 * system brush. Every other level picks a resource key and appends "Light" when the light variant
 * is requested.
 */
using System;
using System.Windows.Media;
using System.Windows;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal class BrushUtil
    {
        private const string ErrorIndicatorBrush = "ErrorIndicatorBrush";
        private const string GoodIndicatorBrush = "GoodIndicatorBrush";
        private const string WarningIndicatorBrush = "WarningIndicatorBrush";
        private const string InfoIndicatorBrush = "InfoIndicatorBrush";
        private const string NoStatusIndicatorBrush = "NoStatusIndicatorBrush";

        /// <summary>
        /// For example, Warning with light set to true looks up "WarningIndicatorBrushLight". A
        /// resource that exists but is not a SolidColorBrush comes back as null through the as
        /// cast, and a missing key makes FindResource throw.
        /// </summary>
        internal static SolidColorBrush GetFromResources(IndicatorLevel level, bool light)
        {
            string res;

            switch (level)
            {
                case IndicatorLevel.None:
                    return Brushes.GhostWhite;
                case IndicatorLevel.Good:
                    res = GoodIndicatorBrush;
                    break;
                case IndicatorLevel.Warning:
                    res = WarningIndicatorBrush;
                    break;
                case IndicatorLevel.Error:
                    res = ErrorIndicatorBrush;
                    break;
                case IndicatorLevel.Info:
                    res = InfoIndicatorBrush;
                    break;
                case IndicatorLevel.NoStatus:
                    res = NoStatusIndicatorBrush;
                    break;
                default:
                    // Any level value outside the listed cases throws here instead of going on
                    // without a key.
                    throw new ArgumentOutOfRangeException();
            }

            if (light)
                res += "Light";

            if (!string.IsNullOrEmpty(res))
            {
                var brush = Application.Current.FindResource(res) as SolidColorBrush;

                return brush;
            }

            return null;
        }
    }
}
