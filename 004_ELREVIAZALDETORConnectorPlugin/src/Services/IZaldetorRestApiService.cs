/*
 * Asynchronous REST calls against a given server URL. They cover projects, commits, installed
 * PLCs, communication nodes, project applications and boot applications. Every method takes an
 * optional CancellationToken that defaults to none.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using _3S.ElreVia.Core.Online;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorRestApiService
	{
		/// <summary>
		/// withCommits defaults to false.
		/// </summary>
		Task<List<ProjectModelBinding>> GetAllProjectsAsync(Uri serverUrl, bool withCommits = false, CancellationToken token = default);
		Task<ProjectModelBinding> GetProject(Uri serverUrl, long id, CancellationToken token = default);
		Task<ProjectModelBinding> AddProject(Uri serverUrl, ProjectModelBinding project, CancellationToken token = default);

		Task<List<SimpleCommit>> GetCommitsOfProject(Uri serverUrl, long projectId, CancellationToken token = default);
		/// <summary>
		/// This overload filters by ApplicationMatches and returns full Commit objects, while the
		/// one above returns SimpleCommit entries.
		/// </summary>
		Task<List<Commit>> GetCommitsOfProject(Uri serverUrl, long projectId, ApplicationMatches appMatches, CancellationToken token = default);
		Task<Commit> GetCommitOfProject(Uri serverUrl, long projectId, long commitId, CancellationToken token = default);

		Task<Commit> AddCommitToProject(Uri serverUrl, CommitProject commit, CancellationToken token = default);

		// Assumes a boot application is registered to an installation of a PLC
		Task<InstalledPLCModelBinding> PatchInstalledPlc(Uri serverUrl, long plcId, InstalledPLCModelBindingPatch changes, CancellationToken token = default);
		Task<InstalledPLCModelBinding> GetInstalledPlc(Uri serverUrl, long plcId, CancellationToken token = default);


		Task<CommunicationNodeModelBinding> GetCommunicationNode(Uri serverUrl, long id, CancellationToken token = default);
		Task<CommunicationNodeModelBinding> AddCommunicationNode(Uri serverUrl, CommunicationNodeModelBindingPost node, CancellationToken token = default);
		Task<List<CommunicationNodeModelBinding>> GetKnownGatewaysFromServer(Uri serverUrl, CancellationToken token = default);

		/// <summary>
		/// Sends the supplied data for the node with the given id, as an HTTP PUT replacement.
		/// </summary>
		Task<CommunicationNodeModelBinding> PutCommunicationNodeAsync(Uri serverUrl, long nodeId, CommunicationNodeModelBinding data, CancellationToken token = default);

		Task<Application> GetProjectApplicationAsync(Uri serverUrl, long appId, CancellationToken token = default);
		Task<BootApplicationInfo> GetBootApplicationAsync(Uri serverUrl, long appId, CancellationToken token = default);
	}
}
