/*
 * Pairs a ConsolidatedStatus value with a SolidColorBrush as two public fields.
 */
using System.Windows.Media;

namespace FenveZa.OfflineCyclicData.Utils
{
    public struct C_STATUS
    {
        public ConsolidatedStatus C_Status;

        public SolidColorBrush C_StatusBrush;
    }
}
