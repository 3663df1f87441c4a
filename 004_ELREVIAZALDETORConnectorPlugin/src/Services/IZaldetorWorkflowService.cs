/*
 * Project workflow against a server. It connects a new project, or commits to an existing project
 * id, and both calls take optional progress and retry information and return the commit result. It
 * also checks out a project and queries, reads or drops a project's server reference. Applications
 * can be pre-checked, and ZaldetorRefChanged notifies listeners about reference changes.
 */
using System;
using _3S.ElreVia.Core;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core.Objects;
using System.Collections.Generic;
using _3S.ElreVia.VersionCompatibilityManager;
using System.Runtime.InteropServices;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorWorkflowService
	{
		IZaldetorCommitResult ConnectProjectToServer(
			CommonProjectInfo projectInfo,
			string stNewProjectName,
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress = null,
			ProjectSyncRetryInformation retryInformation = null
			);

		IZaldetorCommitResult CommitProjectToServer(
			CommonProjectInfo projectInfo,
			long projectId,
			IReadOnlyCollection<IMetaObjectStub> applications,
			IProgressCallback progress = null,
			ProjectSyncRetryInformation retryInformation = null
			);

		/// <summary>
		/// Defaults to a primary project and preview version updates; returns an int.
		/// </summary>
		int CheckoutProjectFromServer(IZaldetorCheckoutInfo info, IProgressCallback progress, bool bPrimaryProject = true, VersionUpdateFlags updateFlags = VersionUpdateFlags.VERSIONUPDATE_PREVIEW);
		bool IsProjectConnected(int projectHandle);
		/// <summary>
		/// TryGetZaldetorRef returns false for projects that are not connected, while GetZaldetorRef expects
		/// a connected project.
		/// </summary>
		bool TryGetZaldetorRef(int projectHandle, out ZaldetorRef zaldetorRef);
		ZaldetorRef GetZaldetorRef(int projectHandle);
		void DisconnectProject(int projectHandle);
		void EnsurePrimaryProjectIsSaved();

		event EventHandler<ZaldetorRefChangedEventArgs> ZaldetorRefChanged;

		/// <summary>
		/// The callback is marked Optional, so callers may leave it out.
		/// </summary>
		IReadOnlyList<IMetaObjectStub> PreCheckApplications(int projectHandle, [Optional] IZaldetorBootAppCheckCallback callback);
	}
}
