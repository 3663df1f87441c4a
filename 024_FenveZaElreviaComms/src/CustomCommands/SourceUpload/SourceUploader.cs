namespace FenveZa.ElreVia.Comms.CustomCommands.SourceUpload
{
  using System;
  using System.IO;
  using System.Linq;
  using _3S.ElreVia.Core;
  using _3S.ElreVia.Core.Device;
  using _3S.ElreVia.Core.Online;
  using _3S.ElreVia.DeviceObject;
  using FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer;
  using FenveZa.MachineControlStudio.Common.Helpers;

  /// <summary>
  /// Uploads the project archive that a download left on a controller (<see cref="ArchiveFileName"/>, the name the drives'
  /// online device downloads it under) into the primary project's folder, named after the device, and opens it as a
  /// project. The device is the one selected in the project, or, for an MCi, the project's device at the address that
  /// the drives' select-device service gives.
  /// </summary>
  internal class SourceUploader
  {
    internal const string ArchiveFileName = "Archive.prj";

    /// <summary>Uploads the archive; the file it was written to, or null when nothing was uploaded.</summary>
    /// <param name="useProjectDevice">Upload from the device selected in the project.</param>
    /// <param name="bOpenWithoutPrompt">Open the uploaded project without asking.</param>
    internal string Upload(bool useProjectDevice, bool bOpenWithoutPrompt)
    {
      IMessageService messages = SystemInstances.Engine.MessageService;
      IProject project = SystemInstances.Engine.Projects.PrimaryProject;
      Guid deviceGuid = useProjectDevice ? UserInterfaceHelper.GetSelectedNodeObjects<IDeviceObject>().FirstOrDefault() : SelectDevice(project);
      if (project == null || deviceGuid == Guid.Empty)
      {
        messages.Error("No device selected to upload the source from.");
        return null;
      }

      var archive = new MemoryStream();
      var device = (IOnlineDevice3)SystemInstances.OnlineMgr.GetOnlineDevice(deviceGuid);
      bool wasConnected = device.IsConnected;
      try
      {
        if (!wasConnected)
        {
          device.Connect();
        }
        IFileUpload upload = device.CreateFileUpload(archive, ArchiveFileName);
        upload.EndUpload(upload.BeginUpload(false, null, null));
      }
      catch (Exception e)
      {
        messages.Error(Strings.PromptError + ": " + e.Message);
        return null;
      }
      finally
      {
        if (!wasConnected && device.IsConnected)
        {
          device.Disconnect();
        }
      }

      if (archive.Length == 0)
      {
        messages.Error(Strings.SourceUploadPrompt_NoUploadFile);
        return null;
      }

      string folder = Path.GetDirectoryName(project.Path) ?? Path.GetTempPath();
      string path = Path.Combine(folder, SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceGuid).Name + ".prj");
      if (File.Exists(path) && messages.Prompt(string.Format(Strings.PromptOverwrite, path), PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes)
      {
        return null;
      }
      File.WriteAllBytes(path, archive.ToArray());

      if (bOpenWithoutPrompt || messages.Prompt(Strings.PromptOpenExtractedProject, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
      {
        try
        {
          SystemInstances.Engine.Projects.OpenProject(path, ProjectAttributes.Primary);
        }
        catch (Exception)
        {
          messages.Error(Strings.NoOrProtectedProgram);
        }
      }
      return path;
    }

    /// <summary>The project's device at the address the drives' select-device service gives; empty: none.</summary>
    private static Guid SelectDevice(IProject project)
    {
      ISelectDeviceService service = OnlineCommandHelper.Singleton.GetCustomSelectDeviceProvider();
      if (service == null || project == null)
      {
        return Guid.Empty;
      }
      service.Invoke(null, out string _, out IDeviceAddress address, out IDeviceIdentification _);
      return address == null ? Guid.Empty : SystemInstances.ObjectMgr.GetAllObjects(project.Handle)
        .FirstOrDefault(g => (SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, g).Object as IDeviceObject)?.CommunicationSettings?.Address?.ToString() == address.ToString());
    }
  }
}
