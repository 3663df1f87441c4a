/*
 * Exposes Zaldetor options to scripts: a read-write flag for assigning boot applications on
 * download, and a read-only list of recent server URLs. Reads and writes go directly to the
 * options helper, without caching.
 */
using JetBrains.Annotations;
using _3S.ElreVia.ScriptEngine;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	public sealed class ZaldetorOptionsManager : AbstractScriptManagerBase
	{
		private readonly IOptionsHelper _optionsHelper;


		public ZaldetorOptionsManager([NotNull] IScriptExecutor executor, [NotNull] IMessageLoopAwaiter awaiter, IOptionsHelper optionsHelper)
			: base(executor, awaiter)
		{
			_optionsHelper = optionsHelper;
		}

		public bool auto_assign_boot_applications_on_download
		{
			get => _optionsHelper.AssignServerBootAppsOnDownload;
			// Assignments from a script go straight to the helper, so they take effect
			// immediately.
			set => _optionsHelper.AssignServerBootAppsOnDownload = value;
		}

		public System.Collections.Generic.IList<object> recent_server_urls
		{
			get
			{
				// Copies the recent URLs into a new Python list on every read, so changing that
				// list does not change the stored options.
				var result = Executor.Engine.CreatePythonList();
				foreach (string recentServerUrl in _optionsHelper.GetRecentServerUrls())
					result.Add(recentServerUrl);

				return result;
			}
		}
	}
}
