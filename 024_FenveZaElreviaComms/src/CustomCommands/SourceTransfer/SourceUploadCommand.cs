/*
 * Replaces the standard source-upload command when the arguments ask for an MCi or project-device
 * controller. Otherwise it hands the arguments to the original command unchanged. It also sets a
 * static flag on SourceDownloadHelper that other code can read.
 */
namespace FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer
{
  using System;
  using System.Linq;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.Core.Commands;
  using FenveZa.ElreVia.Comms.CustomCommands.SourceUpload;
  using FenveZa.MachineControlStudio.Common.Guids;   
  using FenveZa.MachineControlStudio.Common;  

  [TypeGuidAttribute("{3EA41FD4-1856-4C9C-8F44-9DBFBB1BED81}")]
  internal class SourceUploadCommand : BaseSourceTransferCommand
  {  
    public override Guid OriginalCommandGuid => CommandGuids.Elrevia.SourceUploadCommand;
    public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
    {
      // Null arguments do nothing at all, not even the original command.
      if (arguments != null)
      {
        bool useProjectDevice = arguments.Contains(OptionsHelper.ProjectSourceControllerTypeIdentifer);
        // The project-device identifier also turns the flag on, and the flag is reset to false on
        // every call that does not request either type.
        SourceDownloadHelper.UseFenveZaSelectDeviceProvider = arguments.Contains(OptionsHelper.MCiSourceControllerTypeIdentifer) || useProjectDevice;
        if (SourceDownloadHelper.UseFenveZaSelectDeviceProvider)
        {
          SourceUploader uploader = new SourceUploader();
          // The custom uploader is told whether to use the project's own device.
          uploader.Upload(useProjectDevice, false);
        }
        else 
        {
          originalCommand.ExecuteBatch(arguments);
        }
      }
    }
  }
}
