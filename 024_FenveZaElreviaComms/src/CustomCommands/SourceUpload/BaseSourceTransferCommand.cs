namespace FenveZa.ElreVia.Comms.CustomCommands.SourceUpload
{
  using System.Linq;
  using _3S.ElreVia.Core.Commands;
  using FenveZa.ElreVia.Comms.CustomCommands.SourceTransfer;
  using FenveZa.MachineControlStudio.Common;

  /// <summary>
  /// Base of the part's source transfer commands: from the menu the user first picks the kind of controller the source
  /// is transferred with (<see cref="TargetTypeSelectionWindow"/>, kept as the last selected type); an MCi or the
  /// project's device is handed on in the batch arguments by its identifier, a standard controller is left to the host.
  /// </summary>
  internal abstract class BaseSourceTransferCommand : CustomizedStandardCommandBase
  {
    public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
    {
      var window = new TargetTypeSelectionWindow();
      if (window.ShowDialog() != true)
      {
        return null;
      }

      string[] arguments = base.CreateBatchArguments(bInvokedByContextMenu, originalCommand) ?? new string[0];
      switch (OptionsHelper.LastSelectedControllerType)
      {
        case SourceControllerType.MCi:
          return arguments.Concat(new[] { OptionsHelper.MCiSourceControllerTypeIdentifer }).ToArray();
        case SourceControllerType.ProjectDevice:
          return arguments.Concat(new[] { OptionsHelper.ProjectSourceControllerTypeIdentifer }).ToArray();
        default:
          return arguments;
      }
    }
  }
}
