// Stand-in for the host platform: a category of content that a project archive can carry (libraries, devices, download information, …).
using System.Collections.Generic;
using System.IO;

namespace _3S.ElreVia.ProjectArchive
{
    public interface IProjectArchiveCategory
    {
        string Name { get; }

        bool SelectByDefault { get; }

        /// <summary>The ids of the items of this category that the project uses.</summary>
        IEnumerable<string> GetArchiveItemIds(int nProjectHandle);

        string GetArchiveItemDisplayName(string stItemId);

        void SaveArchiveItem(int nProjectHandle, string stItemId, Stream stream);

        bool ExtractArchiveItem(string stProjectPath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler);

        /// <summary>Called once after all items of the category were extracted.</summary>
        void FinishArchiveItems(string stProjectPath, string[] itemIds);
    }
}
