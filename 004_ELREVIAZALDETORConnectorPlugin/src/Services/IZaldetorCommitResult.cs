/*
 * Result of a commit: the server project, the commit, and applications keyed by GUID.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorCommitResult
	{
		ProjectModelBinding DBProject { get; }
		Commit DBCommit { get; }
		IReadOnlyDictionary<Guid, Application> AppsByGuid { get; }
	}
}
