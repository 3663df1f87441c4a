/*
 * Downloads the project source to an online device. It creates a source-download component by type
 * GUID and connects the device temporarily if needed. Outcomes are reported through the engine
 * message service, and true is returned only when the download call completes without throwing.
 */
namespace FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer
{
  using System;
  using _3S.ElreVia.Core.Online;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.OnlineCommands;
  using _3S.ElreVia.Core.SystemInstances;

  internal class SourceDownloader
  {
    internal bool DownloadSourceToDevice(IOnlineDevice10 device, Guid devId, int handle)
    {
      bool success = false;

      if (device == null)
      {
        Engine.MessageService.Error("Selected online device is null");
        return false;
      }

      // The download implementation is obtained from the component manager by this type GUID; a
      // null result is reported as an error below.
      ISourceDownload2 sourceDownload = ComponentManager.Singleton.CreateInstance<ISourceDownload2>(new Guid("{A196E6A7-B6D7-4BDC-A64C-D6EDD8166153}"));

      if (sourceDownload != null)
      {
        // Records whether this method opened the connection, so that it only closes a connection
        // it opened itself.
        bool wasDisconnected = false;
        if (device.IsConnected == false)
        {
          wasDisconnected = true;
          device.Connect();
        }

        try
        {
          // The compact flag and the content selection come from the project options.
          sourceDownload.DownloadWithParameters(device, ProjectOptionsHelper.SourceDownloadCompact, true, devId, handle, ProjectOptionsHelper.SourceDownloadContent);
          success = true;
        }
        catch (Exception e)
        {
          // Failures are reported, not rethrown, and success stays false.
          Engine.MessageService.Error("Error downloading source to online device - " + e.Message);
        }

        // The disconnect runs after a failed download too, because the exception has already been
        // caught.
        if (wasDisconnected)
        {
          device.Disconnect();
        }
      }
      else
      {
        Engine.MessageService.Error("Error - Instance of Source Download could not be created");
      }

      return success;
    }
  }
}
