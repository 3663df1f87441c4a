namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming.AutoRepair;
	using FenveZa.MachineControlStudio.Common;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Repairs CFC pin connections when the compiler is updated from an older version
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnUpdateCompiler")]
	[TypeGuid("{1320A8EE-7F07-4147-B825-43BBF8844AF4}")]
	internal class OnUpdateCompiler : ISystemInstanceRequiresInitialization
	{
		private readonly Version FixedCompilerVersion = new Version(3, 5, 16, 30);

		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += this.CompilerVersionMgr_CompilerVersionChanged;
		}

		private void CompilerVersionMgr_CompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			if (args.PreviousCompilerVersion < this.FixedCompilerVersion)
			{
				CFCRepair.RepairCFCPinConnections();
			}
		}
	}
}
