// Stand-in for the host platform: a plug-in that adds its own tag to an application's download.
using System;
using System.IO;

namespace _3S.ElreVia.Core.Online
{
    public interface ICustomDownloadTagProvider
    {
        /// <summary>Whether the provider wants the tags of the download already on the device.</summary>
        bool ExistingDownloadTagsRequested { get; }

        ushort VendorSpecificTagID { get; }

        /// <summary>Adds the provider's tag under the node; asked again until bFinished.</summary>
        void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, Guid applicationGuid, bool bIsOnlineChange, out bool bFinished);

        void SetDownloadResult(ushort usResult);

        void SetExistingDownloadTags(BinaryWriter existingDownloadTags);
    }
}
