/*
 * Orders ConfigSignalNode objects by their linked signal's bit position; any pair involving
 * another type compares as equal.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using System;
    using System.Collections;

    public class SignalBitPostionComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if ((x is ConfigSignalNode) && (y is ConfigSignalNode))
            {
                return ((ConfigSignalNode) x).ItemData.Link.usBitPos.CompareTo(((ConfigSignalNode) y).ItemData.Link.usBitPos);
            }
            return 0;
        }
    }
}
