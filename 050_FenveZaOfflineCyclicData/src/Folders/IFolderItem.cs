/*
 * Declares one read-only member, the display name a folder item exposes.
 */
namespace FenveZa.OfflineCyclicData.Folders
{
    public interface IFolderItem
    {
        string DisplayName { get; }

    }

}
