using JetBrains.Annotations;
using _3S.ElreVia.Core;
using _3S.ElreVia.Git.GitIntegration;
using _3S.ElreVia.ScriptEngine;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	/// <summary>
	/// This class represents a ZaldetorScriptProjectImplementation as an IronPython object
	/// </summary>
	public sealed class ZaldetorScriptProjectExtension
	{
		/// <summary>
		/// Creates the implementation once, at construction. Scripts reach it through the
		/// extension's "zaldetor" attribute, for example project.zaldetor, using the project handle passed
		/// in.
		/// </summary>
		internal ZaldetorScriptProjectExtension(int handle, IZaldetorWorkflowService workflowService, IZaldetorRestApiService restApiService, IScriptDriverProjects projectDriver, IEngine engine, IGitIntegration gitIntegration, [NotNull] IMessageLoopAwaiter messageLoopAwaiter)
		{
			this.zaldetor = new ZaldetorScriptProjectImplementation(handle, workflowService, restApiService, projectDriver, engine, gitIntegration, messageLoopAwaiter);
		}

		/// <summary>
		/// represents the the class 'ZaldetorScriptProjectImplementation' as IronPython Object
		/// </summary>
		public ZaldetorScriptProjectImplementation zaldetor { get; }
	}
}
