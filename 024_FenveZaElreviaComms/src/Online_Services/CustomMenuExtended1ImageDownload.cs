/*
 * Writes one custom menu into the application download as a vendor-specific tag. This only happens
 * for applications that IsMCiApplication accepts, and never during an online change.
 * GetCustomDownloadTag looks up a menu number from the stored index and opens a single data tag.
 * It hands that tag to the base class AddCustomMenuToTag, then checks the remaining buffer space.
 * The provider asks for no existing tags and ignores the download result, so each call is
 * independent of earlier downloads.
 */
namespace FenveZa.ElreVia.Comms.Online_Services
{
    using System;
    using System.IO;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using FenveZa.ElreVia.Comms.Online_Services.UI.ExtendedCustomMenus;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core;
    using FenveZa.ElreVia.Comms.Online_Services.UI;
    using FenveZa.MachineControlStudio.Common.Helpers;

    [TypeGuid("{E3D6C3D0-0BCD-422C-915A-1958744D0125}")]
    class CustomMenuExtended1ImageDownload : CustomMenuExtendedBase, ICustomDownloadTagProvider
    {
        private int _extendedMenuNumberIndex;
        /// <summary>
        /// Tag id of the data node added for this menu; the plain image provider uses 0x0321, so
        /// the two menus land in separately identified tags.
        /// </summary>
        public static ushort _customMenuTag = 0x0330;

        #region ICustomDownloadTagProvider Members
        public bool ExistingDownloadTagsRequested
        {
            get { return false; }
        }

        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex,
                                            System.Guid applicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            // A non-MCi application or an online change ends the call without adding any tag,
            // reporting finished so the download moves on.
            if (!IsMCiApplication(applicationGuid) || bIsOnlineChange)
            {
                bFinished = true;
                return;
            }
            // The stored index is turned into a menu number by the base class for this
            // application, and that number selects what AddCustomMenuToTag writes.
            int menuNumber = GetMenuNumberByIndex(_extendedMenuNumberIndex, applicationGuid);
            IDataNodeWriter customMenuTag = complexNodeForAddingCustomTag.AddDataTag(_customMenuTag, ContentAlignment.Align40);
            
            AddCustomMenuToTag(menuNumber, customMenuTag, applicationGuid, complexNodeForAddingCustomTag,bIsOnlineChange, out  bFinished);
            EndOfBufferHelper.CheckAvailableBytesForId(complexNodeForAddingCustomTag);
            // Whatever AddCustomMenuToTag reported, the provider ends finished, so its whole
            // content is produced in a single pass.
            bFinished = true;
        }

        public void SetDownloadResult(ushort usResult)
        {
            //No operation
        }

        public void SetExistingDownloadTags(BinaryWriter ExistingDownloadTags)
        {
            //No operation
        }

        /// <summary>
        /// Same vendor-specific id as the plain image provider; the two are told apart by the tag
        /// ids they add.
        /// </summary>
        public ushort VendorSpecificTagID
        {
            get { return 1060; }
        }
        #endregion
    }
}
