/*
 * Adds one extended custom menu to an MCi application's download under data tag 0x335. After
 * checking the application type and the online-change flag, it maps index 5 to a menu number,
 * opens the tag and lets AddCustomMenuToTag fill it. Each call finishes in one pass. Existing tags
 * are not used, and the download result is ignored.
 */
using System;
using System.IO;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Online_Services.UI.ExtendedCustomMenus
{
    [_3S.ElreVia.Core.Components.TypeGuid("{4C077C5C-1FB3-45DC-801C-EA08659D6ED0}")]
    class CustomMenuExtended6ImageDownload : CustomMenuExtendedBase, ICustomDownloadTagProvider
    {
        /// <summary>
        /// Static, so one id serves all instances. It is the middle of the 0x331 to 0x339 run.
        /// </summary>
        static public ushort _customMenuTag = 0x335;

        #region ICustomDownloadTagProvider Members

        public bool ExistingDownloadTagsRequested
        {
            get { return false; }
        }

        /// <summary>
        /// Because | is not short-circuit, the MCi check still runs when bIsOnlineChange is true.
        /// Either test returns with nothing added.
        /// </summary>
        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, Guid applicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            // Only for MCi applications
            // Also if online change only need to send parameter & text override values
            if ((IsMCiApplication(applicationGuid) == false) | (bIsOnlineChange == true))
            {
                bFinished = true;
                return;
            }

            // The menu number comes from GetMenuNumberByIndex for index 5 and this application.
            int extendedMenuNumber = GetMenuNumberByIndex(_extendedMenuNumberIndex, applicationGuid);

            IDataNodeWriter dataNode = complexNodeForAddingCustomTag.AddDataTag(_customMenuTag, ContentAlignment.Align40);

            AddCustomMenuToTag(extendedMenuNumber, dataNode, applicationGuid, complexNodeForAddingCustomTag, bIsOnlineChange, out bFinished);
            
            EndOfBufferHelper.CheckAvailableBytesForId(complexNodeForAddingCustomTag);
 
            // This overwrites the out value set by AddCustomMenuToTag, so the provider is done
            // after this call.
            bFinished = true;
        }

        public void SetDownloadResult(ushort usResult)
        {
        }

        public void SetExistingDownloadTags(BinaryWriter ExistingDownloadTags)
        {
        }

        public ushort VendorSpecificTagID
        {
            get 
            {
                return 0x424; // 1060
            }
        }
        /// <summary>
        /// Index 5 matches tag 0x335, one step after Extended5.
        /// </summary>
        private int _extendedMenuNumberIndex = 5;
        #endregion
    }
}
