/*
 * Exposes a "Reset and Start" command for the project's active application, and picks the start
 * path by the application's program image type. A memory-program application is started directly
 * through its online application object with initialise-and-start. Any other type gets a cold
 * reset and all its breakpoints enabled, unless it is halted at a breakpoint, before the base
 * command's batch execution runs. The Enabled getter applies the same split, so the command is
 * offered only when the chosen path can run.
 */
namespace FenveZa.ElreVia.Comms.CTCommands
{
  using System;

  using _3S.ElreVia.Core.Commands;
  using _3S.ElreVia.Core.Components;
  using _3S.ElreVia.Core.Online;
  using static _3S.ElreVia.Core.SystemInstances;
  using FenveZa.Elrevia.Comms;
  using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
  using FenveZa.MachineControlStudio.Common;
  using FenveZa.MachineControlStudio.Common.Guids;
  using System.Drawing;
  using FenveZa.ElreVia.Comms.Properties;

  [TypeGuid("{98E865C3-2786-4E92-9A68-6366CF9CC5F9}")]
  internal class ResetAndStartActiveApplicationCommand : ExtendedStandardCommandBase, IHasContextlessName
  {
    public ResetAndStartActiveApplicationCommand()
      : base(CommandGuids.Elrevia.StartActiveApplicationCommand)
    {
    }

    public string ContextlessName => "Reset and Start [active application]";
    public override string Name => "Reset and Start";

    public override string Description => "Resets and starts the active application.";

    public override string ToolTipText => this.Description;


    public override Icon SmallIcon => Resources.ResetGo16;

    public override Icon LargeIcon => Resources.ResetGo16;


    public override Guid Category => CommandCategoryGuids.Mcs.FenveZaCommandCategory;

    /// <summary>
    /// Returns without doing anything when no application is active (Guid.Empty).
    /// </summary>
    public override void ExecuteBatch(string[] arguments)
    {
      Guid activeApp = OnlineCommandHelper.Singleton.ActiveApplicationGuid;
      if (activeApp != Guid.Empty)
      {
        // A memory program bypasses the base command entirely; if the online application cannot be
        // cast to IOnlineCtApplication, nothing happens.
        if (OnlineCommandHelper.Singleton.ActiveApplicationType == CTProgramImageType.CTMemoryProg)
        {
          if (OnlineMgr.GetApplication(activeApp) is IOnlineCtApplication onApp)
          {
            onApp.StartApplication(ApplicationStartOption.InitialiseAndStart);
          }
        }
        else
        {
          // The reset is skipped while halted at a breakpoint, so the paused state is kept; the
          // base execution below still runs in both cases.
          if (!OnlineCommandHelper.Singleton.ApplicationOnBreakpoint(activeApp))
          {
            OnlineCommandHelper.Singleton.ResetApplication(activeApp, ResetOption.ResetCold);
            // Breakpoints are re-enabled after the reset, and this order is required because the
            // cold reset comes first.
            OnlineCommandHelper.Singleton.EnableAllBreakpoints(activeApp);
          }

          base.ExecuteBatch(arguments);
        }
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

        // Reaching here means the base command is enabled.
        switch (OnlineCommandHelper.Singleton.ActiveApplicationType)
        {
          case CTProgramImageType.CTMemoryProg:
            return ActiveApplicationSupportsReinit();

          case CTProgramImageType.CTOnlineProg:
            return OnlineCommandHelper.Singleton.ApplicationOnBreakpoint(OnlineCommandHelper.Singleton.ActiveApplicationGuid) == false;

          // Other program types simply follow the base command, which the check above has already
          // found enabled.
          default:
            return this.BaseCommand.Enabled;
        }
      }
    }

    /// <summary>
    /// Asks the helper whether the active application supports reinitialisation; used only for
    /// memory programs.
    /// </summary>
    private static bool ActiveApplicationSupportsReinit()
    {
      return OnlineCommandHelper.Singleton.SupportsReint(OnlineCommandHelper.Singleton.ActiveApplicationGuid);
    }
  }
}
