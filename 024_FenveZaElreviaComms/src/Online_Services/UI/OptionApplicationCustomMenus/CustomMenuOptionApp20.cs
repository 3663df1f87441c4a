/*
 * Adds custom menu 20 to an MCi application's download as data tag 0x324. The base
 * AddCustomMenuToTag finds menu 20 in the application's first custom menu collection and composes
 * its image into the tag. With no collection, no menu 20, or an unedited user menu, the tag stays
 * empty. Composed bytes go through a static field shared with the other option menus and are
 * cleared once written.
 */
using System;
using System.IO;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Online_Services.UI.OptionApplicationCustomMenus
{
    [_3S.ElreVia.Core.Components.TypeGuid("{D3928DA7-EA03-4882-8AF8-A48B86853605}")]
    class CustomMenuOptionApp20 : CustomMenuBase, ICustomDownloadTagProvider
    {
        static public ushort _customMenuTag = 0x324;

        #region ICustomDownloadTagProvider Members

        public bool ExistingDownloadTagsRequested
        {
            get { return false; }
        }

        /// <summary>
        /// Both operands of | are evaluated, so the application object is read even during an
        /// online change.
        /// </summary>
        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, Guid ApplicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            // Only for MCi applications
            // Also if online change only need to send parameter & text override values
            if ((IsMCiApplication(ApplicationGuid) == false) | (bIsOnlineChange == true))
            {
                bFinished = true;
                return;
            }

            // The tag is opened before any menu check, so it is requested even when menu 20
            // contributes nothing.
            IDataNodeWriter dataNode = complexNodeForAddingCustomTag.AddDataTag(_customMenuTag, ContentAlignment.Align40);

            // Only false reaches this call for bIsOnlineChange. Success is logged as "Added N
            // bytes of Custom Menu M20 to the image."
            AddCustomMenuToTag(_menuNumber, dataNode, ApplicationGuid, complexNodeForAddingCustomTag, bIsOnlineChange, out bFinished);
            
            EndOfBufferHelper.CheckAvailableBytesForId(complexNodeForAddingCustomTag);
 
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
        /// Not visible to the base, which stores its own copy from this argument each call.
        /// </summary>
        private int _menuNumber = 20;

        #endregion
    }
}
