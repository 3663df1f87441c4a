/*
 * Defines link sort orders; Default is the only value defined.
 */
namespace FenveZa.OfflineCyclicData.Controls.Links
{
    public enum LinkSortOrder
    {
        Default
    }
}
