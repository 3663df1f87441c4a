/*
 * Exposes configuration and boot-application commands to Python scripts, passing each call on to
 * the static ConfigurationManager or to the engine's command manager; construction requires an
 * executor that also implements IScriptExecutor4.
 */
using TestAutomationInterfaces.Python;
using FenveZa.TestAutomation.Configuration;
using System;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.TestAutomation.Python.Configuration
{
  class ScriptConfigurationManager : IScriptConfigurationManager
  {
    private IScriptExecutor4 _executor;

    public ScriptConfigurationManager(IScriptExecutor executor)
    {
      // A null executor and one lacking IScriptExecutor4 both give null here, so either case
      // throws.
      this._executor = executor as IScriptExecutor4;
      if (this._executor == null)
      {
        throw new System.Data.NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
      }
    }

    public bool ApplyConfiguration(string configration) {
      return ConfigurationManager.ApplyConfiguration(configration);
    }
    /// <summary>
    /// Arguments go as key=value strings; when CommandManager is not an ICommandManager12 the
    /// command is skipped and true is still returned.
    /// </summary>
    public bool create_uba_file(Guid applicationGuid, string path)
    {
      (SystemInstances.Engine.CommandManager as ICommandManager12)?.ExecuteCommand(CommandGuids.Elrevia.CreateBootApplicationCommand, new string[] { string.Format("application={0}", applicationGuid), string.Format("path={0}", path) });
      return true;
    }
  }
}
