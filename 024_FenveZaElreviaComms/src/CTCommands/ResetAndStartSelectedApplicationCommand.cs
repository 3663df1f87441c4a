/*
 * Exposes a "Reset and Start" command for an application named by GUID in the batch arguments,
 * with the same memory-program versus other-type split as the active-application variant.
 * Execution takes the target from the arguments. Enabled instead judges the first node selected in
 * the primary project. The two can therefore refer to different applications when the command is
 * run with an explicit GUID.
 */
namespace FenveZa.ElreVia.Comms.CTCommands
{
  using System;
  using System.Drawing;
  using System.Linq;

  using _3S.ElreVia.ApplicationObject;
  using _3S.ElreVia.Core.Commands;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.Core.Online;
  using static _3S.ElreVia.Core.SystemInstances;
  using FenveZa.ElreVia.Comms.Properties;
  using FenveZa.Elrevia.Comms;
  using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
  using FenveZa.MachineControlStudio.Common;  
  using FenveZa.MachineControlStudio.Common.Guids;

  [TypeGuid("{C2A69472-CBC6-4627-8330-B566E2127F88}")]
  internal class ResetAndStartSelectedApplicationCommand : ExtendedStandardCommandBase, IHasContextlessName
  {
    public ResetAndStartSelectedApplicationCommand()
      : base(CommandGuids.Elrevia.StartSelectedApplicationCommand)
    {
    }

    public string ContextlessName => "Reset and Start [selected application]";
    public override string Name => "Reset and Start";

    public override string Description => "Resets and starts the selected application.";

    public override string ToolTipText => this.Description;


    public override Icon SmallIcon => Resources.ResetGo16;

    public override Icon LargeIcon => Resources.ResetGo16;


    public override Guid Category => CommandCategoryGuids.Mcs.FenveZaCommandCategory;

    public override void ExecuteBatch(string[] arguments)
    {
      // A null argument array is rejected outright; an empty array is allowed.
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }

      // With zero or several arguments no parsing happens, so appGuid stays Guid.Empty and the
      // rest runs with that value.
      Guid appGuid = Guid.Empty;
      // A single argument must be a GUID string, for example
      // "C2A69472-CBC6-4627-8330-B566E2127F88"; any other text throws.
      if (arguments.Length == 1 && !Guid.TryParse(arguments[0], out appGuid))
      {
        throw new ArgumentException("First argument to command must be a guid");
      }
      
      // A memory program is started through its online application object with
      // initialise-and-start, and the base command is not run.
      if (OnlineCommandHelper.Singleton.GetApplicationType(appGuid) == CTProgramImageType.CTMemoryProg)
      {
        if (OnlineMgr.GetApplication(appGuid) is IOnlineCtApplication onApp)
        {
          onApp.StartApplication(ApplicationStartOption.InitialiseAndStart);
        }
      }
      else
      {
        // When the application is not at a breakpoint it gets a cold reset and its breakpoints
        // re-enabled; the base execution runs either way.
        if (!OnlineCommandHelper.Singleton.ApplicationOnBreakpoint(appGuid))
        {
          OnlineCommandHelper.Singleton.ResetApplication(appGuid, ResetOption.ResetCold);
          OnlineCommandHelper.Singleton.EnableAllBreakpoints(appGuid);
        }

        base.ExecuteBatch(arguments);
      }
    }

    public override bool Enabled
    {
      get
      {
        if (!this.BaseCommand.Enabled)
        {
          return false;
        }

        // Only the first selected node counts, and the command is disabled when there is no
        // primary project or nothing is selected.
        var selectedNode = Engine.Projects.PrimaryProject != null ? Engine.Projects.PrimaryProject.SelectedSVNodes.FirstOrDefault() : null;
        if (selectedNode == null)
        {
          return false;
        }

        // The selected node must be an application object; selecting a device or a POU, for
        // instance, disables the command.
        if (typeof(IApplicationObject).IsAssignableFrom(selectedNode.ObjectType) == false)
        {
          return false;
        }

        // Memory programs need reinitialisation support, online programs must not be paused at a
        // breakpoint, and any other type follows the base command.
        switch (OnlineCommandHelper.Singleton.GetApplicationType(selectedNode.ObjectGuid))
        {
          case CTProgramImageType.CTMemoryProg:
            return OnlineCommandHelper.Singleton.SupportsReint(selectedNode.ObjectGuid);

          case CTProgramImageType.CTOnlineProg:
            return OnlineCommandHelper.Singleton.ApplicationOnBreakpoint(selectedNode.ObjectGuid) == false;

          default:
            return this.BaseCommand.Enabled;
        }
      }
    }
  }
}
