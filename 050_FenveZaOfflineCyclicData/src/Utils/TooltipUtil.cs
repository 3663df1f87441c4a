/*
 * Supplies an error-level tooltip indicator for communication timeouts; each property read builds
 * a fresh instance.
 */
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal class TooltipUtil
    {
        public static TooltipFrameIndicator TimeoutIndicator
        {
            get
            {
                return new TooltipFrameIndicator("Communication timeout.")
                {
                    Level = IndicatorLevel.Error
                };
            }
        }
    }
}
