/*
 * Supplies the custom download tag for an application download. It finds the link device beneath
 * the application and asks the SML file manager for a handler. If a handler comes back, it writes
 * one data tag: the handler's SML bytes when the link is enabled, or an empty array when it is
 * disabled. Every path sets bFinished to true, so the provider adds at most one tag per download.
 * It does not ask for existing download tags.
 */
using System.IO;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using FenveZa.ElreVia.Comms;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Utils;

namespace FenveZa.OfflineCyclicData.MCiDownload
{
    [TypeGuid("{EF73E74C-0D89-4509-9B85-E86ADE0D89DC}")]
    internal class MCiPeerDataDownload : ICustomDownloadTagProvider
    {
        public bool ExistingDownloadTagsRequested
        {
            get
            {
                return false;
            }
        }

        protected readonly int DownloadTag = 0x4000;

        public void GetCustomDownloadTag(IComplexNodeWriter complexNodeForAddingCustomTag, int nLastSuccessfulTagIndex, System.Guid applicationGuid, bool bIsOnlineChange, out bool bFinished)
        {
            // Find link tied to this application
            var linkDevice = ObjectSearcher.LookUpDownSearch<_3S.ElreVia.DeviceObject.IDeviceObject, ILinkDevice>(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationGuid);
            // With no link device under the application there is nothing to add, so the exchange
            // ends without writing a tag.
            if (linkDevice == null)
            {
                bFinished = true;
                return;
            }

            var handler = CyclicSysInstances.SmlFileManager.CreateHandler(linkDevice);
            // When no handler is created, no tag is written, but the call still reports finished.
            if (handler != null)
            {
                if (linkDevice.Enabled)
                {
                    // The output-SML option value is passed through to the handler, and the out
                    // value it returns is discarded.
                    complexNodeForAddingCustomTag.AddDataTag(DownloadTag, _3S.ElreVia.Core.Online.ContentAlignment.Align40).
                             Write(handler.CreateSmlByteArray(out var _, OptionManager.GetOutputSmlFileOnDownload()));
                }
                else
                {
                    // A disabled link still gets the same tag ID and alignment, only with zero
                    // bytes, so the tag is present in both cases.
                    complexNodeForAddingCustomTag.AddDataTag(DownloadTag, _3S.ElreVia.Core.Online.ContentAlignment.Align40).
                             Write(new byte[0]);
                }

                // This runs after the tag is written in either branch.
                complexNodeForAddingCustomTag.CheckAvailableBytesForId();
            }

            bFinished = true;
        }

        public void SetDownloadResult(ushort usResult)
        {
            // unused
        }

        public void SetExistingDownloadTags(BinaryWriter existingDownloadTags)
        {
            // unused, as ExistingDownloadTagsRequested equals false
        }

        public ushort VendorSpecificTagID
        {
            get
            {
                return 1060;
            }
        }
    }
}
