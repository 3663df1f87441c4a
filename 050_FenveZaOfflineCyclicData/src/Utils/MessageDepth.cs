/*
 * Two internal depths: the parent alone, or the parent with its links.
 */
namespace FenveZa.OfflineCyclicData.Utils
{
    internal enum MessageDepth
    {
        ParentOnly,
        ParentAndLinks
    }

}
