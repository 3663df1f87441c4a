/*
 * Sends an SML configuration file to each managed link device before an application download, then
 * reads each device's status file afterwards and logs failures. Initialization attaches two static
 * handlers to the online manager. The before-download handler creates one file handler per device
 * through the SML file manager, and the after-download handler looks that handler up again by
 * device. A handler left open after a successful download is what lets the after-download step
 * find it, and disposing a handler removes it from the manager's table.
 */
namespace FenveZa.OfflineCyclicData.Files
{
   using System;
   using System.Linq;
   using _3S.ElreVia.Core;
   using _3S.ElreVia.Core.Components;
   using _3S.ElreVia.Core.Objects;
   using _3S.ElreVia.Core.Online;
   using _3S.ElreVia.DeviceObject;
   using FenveZa.ElreVia.Comms;
   using FenveZa.CommsServer;
   using FenveZa.OfflineCyclicData.Devices;
   // using MessageStorage.Provider; // host namespace that nothing here uses (the stand-in has no type in it)
   using FenveZa.OfflineCyclicData.Messages;
   using FenveZa.OfflineCyclicData.Properties;
   using FenveZa.OfflineCyclicData.Utils;

   /// <summary>
   /// File downloader for SML
   /// </summary>
   [TypeGuid("{5EA2D143-E1DC-4CCC-A7C5-7D6148D8C23C}")]
   [SystemInterface("FenveZa.OfflineCyclicData.Files.SmlFileDownloader")]
   internal class SmlFileDownloader : ISystemInstanceRequiresInitialization
   {
      /// <summary>
      /// The message service is resolved on every access rather than cached.
      /// </summary>
      private static ICyclicMessageService Msg => CyclicSysInstances.MessageService;

      #region Implementation of ISystemInstanceRequiresInitialization

      /// <summary>
      /// Called when all system instance are available
      /// </summary>
      public void OnAllSystemInstancesAvailable()
      {
         // The handlers are attached only when the online manager implements IOnlineManager11;
         // otherwise no SML files are sent or checked.
         if (SystemInstances.OnlineMgr is IOnlineManager11 onlineManager)
         {
            onlineManager.BeforeApplicationDownload += OnDownloadSmlFilesHandler;
            onlineManager.AfterApplicationDownload += GetSmlFileResult;
         }
      }

      /// <summary>
      /// Gets the result of the upload
      /// </summary>
      /// <param name="sender">unused</param>
      /// <param name="e"><see cref="OnlineEventArgs"/></param>
      private static void GetSmlFileResult(object sender, OnlineEventArgs e)
      {
         var device = DeviceHelper.GetLinkDeviceFromApplication(e.GuidObject);
         if ((device == null) || !device.Enabled)
         {
            return;
         }

         // This is null when no handler was kept for the device, for example when its
         // configuration download failed and the handler was disposed.
         var handler = CyclicSysInstances.SmlFileManager.GetHandler(device);
         if (handler == null)
         {
            return;
         }

         try
         {
            // The status file settings are path /ecmp/cyclic/status.sml, poll rate 1000 ms and
            // timeout 10000 ms; a result without a value is treated as a timeout.
            var result = handler.GetStatusFileDownloadResult(SmlFileSettings.DefaultStatusFileSettings);
            if (result.HasValue)
            {
               StatusFileProcessed(handler, result.Value);
            }
            else
            {
               StatusFileTimeout(handler);
            }
         }
         finally
         {
            // Disposing the handler also drops it from the manager, so the next download starts
            // with a fresh handler.
            handler.Dispose();
         }
      }

      /// <summary>
      /// Handles a timeout from the status file
      /// </summary>
      /// <param name="handler">Handler for this file</param>
      private static void StatusFileTimeout(ISmlFileHandler handler)
      {
         // The error message names the parent device object; if none is found, nothing is logged.
         var device = FrameworkObjectHelper.GetParentToRead<IDeviceObject>(handler.Device);
         if (device != null)
         {
            Msg.LogError(handler.OwnerGuid, string.Format(Resources.StatusFileFailedUpload_Format, device.MetaObject.Name));
         }
      }

      /// <summary>
      /// Handles processing of the status file
      /// </summary>
      /// <param name="handler">SML handler</param>
      /// <param name="result">Result of the processing</param>
      private static void StatusFileProcessed(ISmlFileHandler handler, SmlProcessingResult result)
      {
         // Only results other than success are logged.
         if (result != SmlProcessingResult.PROCESSING_SUCCESS)
         {
            Msg.LogError(handler.OwnerGuid, Resources.StatusFileFailedProcess_Format, handler.Device, result);
         }
      }

      #endregion

      #region BeforeDownload Handler

      /// <summary>
      /// Called before an application is downloaded, this copies the configuration file to the /ecmp/cyclic directory on the target
      /// </summary>
      /// <param name="sender">Unused</param>
      /// <param name="e">event args</param>
      private static void OnDownloadSmlFilesHandler(object sender, OnlineCancelEventArgs e)
      {
         // Only applications online as IOnlineApplication2 and reached through an ICTDeviceAddress
         // get configuration files; others download without this step.
         if (!(SystemInstances.OnlineMgr.GetApplication(e.ObjectGuid) is IOnlineApplication2 onlineApplication))
         {
            return;
         }

         var device = onlineApplication.OnlineDevice as IOnlineDevice4;
         if (!(device?.GetDeviceAddressInUse() is ICTDeviceAddress))
         {
            return;
         }

         var devices = DeviceHelper.GetManagedDevicesFromApplication(e.ObjectGuid);
         foreach (var linkDevice in devices)
         {
            // CreateHandler disposes any earlier handler for the same device before registering
            // the new one.
            var handler = CyclicSysInstances.SmlFileManager.CreateHandler(linkDevice);
            if (handler == null)
            {
               continue;
            }

            if (linkDevice.Enabled)
            {
               var status = handler.DownloadToDevice(SmlFileSettings.DefaultSmlConfigFileSettings);
               switch (status)
               {
                  case FileDownloadStatus.Ok:
                     // The handler stays open and registered so that the after-download step can
                     // read the status file through it.
                     continue;
                  case FileDownloadStatus.Timeout:
                  case FileDownloadStatus.FileNotOpened:
                  case FileDownloadStatus.DeviceNotAvailable:
                     handler.Dispose();
                     // Cancels the download but keeps looping, so the remaining devices are still
                     // processed and each failing device calls Cancel.
                     e.Cancel(new Exception($"Error downloading configuration {status}"));
                     continue;
                  // These cases throw, which ends the loop and leaves later devices unprocessed.
                  case FileDownloadStatus.FirmwareTooOld:
                     handler.Dispose();
                     throw new UnsupportedFirmwareException("Target firmware version too old");
                  case FileDownloadStatus.Unknown:
                     handler.Dispose();
                     throw new InvalidOperationException("Unknown Error");
                  default:
                     throw new ArgumentOutOfRangeException();
               }
            }

            // For disabled devices, the configuration file is deleted from the target instead of
            // downloaded.
            handler.DeleteFile(SmlFileSettings.DefaultSmlConfigFileSettings);
            handler.Dispose();
         }
      }

      #endregion
   }
}
