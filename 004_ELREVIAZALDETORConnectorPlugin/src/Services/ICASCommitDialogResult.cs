/*
 * Choices the commit dialog returns: target server and project with a nullable ProjectID, boot
 * apps to synchronize, message, archive items, extra files, an existing commit, and git
 * working-tree state.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface ICASCommitDialogResult
	{
		Uri ServerUrl { get; }
		string ProjectName { get; }
		long? ProjectID { get; }
		IReadOnlyCollection<IBootAppDownloadInfo> SelectedBootAppsToSynchronize { get; }
		bool EndDebugSessions { get; }
		string CommitMessage { get; }
		IReadOnlyCollection<JsonItemImpl> ProjectArchiveItems { get; }
		IReadOnlyCollection<string> AdditionalFiles { get; }
		Commit SelectedExistingCommit { get; }
		bool HasGitWorkingTree { get; }
		bool HasUncommittedChanges { get; }
	}
}
