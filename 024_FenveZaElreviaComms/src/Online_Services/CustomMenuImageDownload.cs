/*
 * Writes every image-type custom menu of an application into one vendor-specific download tag.
 * GetCustomDownloadTag adds a data tag with id 0x0321 and resolves the application object in the
 * primary project. It takes the first custom menu collections object found below that application
 * and walks each collection and each menu in it. Every menu whose type is Image is appended to the
 * same tag through the base class AddCustomMenuToTag. After that the buffer space is checked and
 * the provider reports finished. Earlier download tags and results are ignored.
 */
namespace FenveZa.ElreVia.Comms.Online_Services
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Elrevia.Plugins.CustomMenus;
    using FenveZa.ElreVia.Comms.Online_Services.UI;
    using FenveZa.ElreVia.Comms.Online_Services.UI.OptionApplicationCustomMenus;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Objects;

    [TypeGuid("{DC02876E-BBCC-4D2E-B5FC-2D3F5AC03A8B}")]
    internal class CustomMenuImageDownload
        : CustomMenuBase, ICustomDownloadTagProvider
    {
        public static ushort _customMenuTag = 0x0321;

        #region ICustomDownloadTagProvider Members       
        public bool ExistingDownloadTagsRequested
        {
            get { return false; }
        }

        /// <summary>
        /// The data tag is opened before the application lookup, so it is added even when no
        /// application object or no menu collections are found; in that case nothing is appended to
        /// it here.
        /// </summary>
        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex,
                                            System.Guid ApplicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            // add a tag for each "image" found (i.e. a menu with number)
            IDataNodeWriter customMenuTag = complexNodeForAddingCustomTag.AddDataTag(_customMenuTag, ContentAlignment.Align40);

            // find the custom menu object
            IMetaObject mo = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, ApplicationGuid);
            if (mo != null)
            {
                // The search below the application may find several collections objects, but only
                // the first one in the returned order is used.
                List<ICustomMenuCollections> CustomMenuCollectionsList = new List<ICustomMenuCollections>(FenveZa.MachineControlStudio.Common.Helpers.ProjectHelper.FindAllObjectsBelow<ICustomMenuCollections>(mo.Object));
                if (CustomMenuCollectionsList.Count > 0)
                {
                    foreach (ICustomMenuCollection mc in CustomMenuCollectionsList[0].MenuCollectionsList)
                    {
                        foreach (ICustomMenu cm in mc.MenusList)
                        {
                            // Only Image menus are written; other menu types are skipped. For
                            // example, two collections that each hold one image and one text menu
                            // give two AddCustomMenuToTag calls, both into the same tag.
                            if (cm.MenuType == CustomMenuType.Image)
                            {
                                // Each call reports its own bFinished, but the value is
                                // overwritten by the next call and finally set to true after the
                                // loop.
                                AddCustomMenuToTag(cm.MenuNumber, customMenuTag, ApplicationGuid, complexNodeForAddingCustomTag, bIsOnlineChange, out bFinished);
                            }
                        }

                    }
                }
            }

            // Runs after all menus have been appended, so the space check sees the complete
            // content of the tag.
            EndOfBufferHelper.CheckAvailableBytesForId(complexNodeForAddingCustomTag);
            bFinished = true;
        }

        public void SetDownloadResult(ushort usResult)
        {
            //NoOperation
        }

        public void SetExistingDownloadTags(System.IO.BinaryWriter ExistingDownloadTags)
        {
            //No operation
        }

        public ushort VendorSpecificTagID
        {
            get
            {
                return 1060;
            }
        }
        #endregion
    }
}
