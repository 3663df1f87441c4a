using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Orders IDN nodes by their line number.
    /// </summary>
    class ComparerNode : IComparer
    {
        public int Compare(object x, object y)
        {
            try
            {
                IDNNode nodeX = (IDNNode)x;
                IDNNode nodeY = (IDNNode)y;

                if (nodeX.ItemData.uiLine == nodeY.ItemData.uiLine)
                    return 0;
                if (nodeX.ItemData.uiLine < nodeY.ItemData.uiLine)
                    return -1;
                return 1;
            }
            catch
            {
                // A null argument or one that is not an IDNNode throws inside the try block and
                // ends up here, so that pair compares as equal.
                return 0;
            }
        }
    }
}
