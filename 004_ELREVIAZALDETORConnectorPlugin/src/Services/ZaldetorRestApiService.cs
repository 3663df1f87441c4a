/*
 * Typed client for the ZALDETOR server REST API. Each method obtains a client for the given server
 * URL through GetClient and builds a relative path from the route constants and ids. It then
 * returns the client's JSON task without awaiting it. The methods are not async, so argument
 * checks and cancellation before the request throw directly at the call, not inside the returned
 * task. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Base;
using _3S.ElreVia.Core.Components;
using System.Threading;
using System.Threading.Tasks;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	[TypeGuid("{B8597C4B-DFF4-40BE-8614-C5E64EFBDB7B}")]
	public class ZaldetorRestApiService : IZaldetorRestApiService
	{
		private const string ProjectControllerBaseUrl = "api/fs/project";
		private const string CommitControllerBaseUrl = "api/fs/commit";
		private const string SourceControllerBaseUrl = "api/db/source";
		/// <summary>
		/// Derived routes extend the source route, for example "api/db/source/installation" and
		/// "api/db/source/communication/nodes".
		/// </summary>
		private const string InstallationControllerBaseUrl = SourceControllerBaseUrl + "/installation";
		private const string CommunicationNodeBaseUrl = SourceControllerBaseUrl + "/communication/nodes";

		private const string ProjectApplicationBaseUrl = "api/db/projectapplication";
		private const string BootApplicationBaseUrl = "api/fs/source/bootapplication";

		/// <summary>
		/// Rejects a null server URL and an already-cancelled token before any client is obtained
		/// or request sent.
		/// </summary>
		private IBasicClient GetClient(Uri serverUrl, CancellationToken  token)
		{
			if (serverUrl == null)
			{
				throw new ArgumentNullException(nameof(serverUrl));
			}

			token.ThrowIfCancellationRequested();

			return APEnvironment.ZaldetorConnectionService.GetClient(serverUrl, true);
		}

		/// <summary>
		/// Formats interpolated values with the invariant culture, so ids and flags render the same
		/// on every machine.
		/// </summary>
		private static string Inv(FormattableString fs) => FormattableString.Invariant(fs);


		#region Project list and project

		public Task<List<ProjectModelBinding>> GetAllProjectsAsync(Uri serverUrl, bool withCommits = false, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
            // For example, withCommits false gives "api/fs/project?withCommits=False", since bool
            // formats as True or False.
            string uri = Inv($"{ProjectControllerBaseUrl}?withCommits={withCommits}");
            return client.GetJsonAsync<List<ProjectModelBinding>>(uri, false, token);
		}

		public Task<ProjectModelBinding> GetProject(Uri serverUrl, long id, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
			string uri = Inv($"{ProjectControllerBaseUrl}/{id}");
			return client.GetJsonAsync<ProjectModelBinding>(uri, false, token);
		}
		
		public Task<ProjectModelBinding> AddProject(Uri serverUrl, ProjectModelBinding project, CancellationToken token = default)
		{
			// Posts the project to the base route, and the server's response is read back as a
			// ProjectModelBinding.
			return GetClient(serverUrl, token).PostJsonAsync<ProjectModelBinding, ProjectModelBinding>(ProjectControllerBaseUrl, project, token);		
		}
		#endregion

		#region Commits

		/// <summary>
		/// This overload uses a plain GET. The overload below posts application checksums to filter
		/// the commits.
		/// </summary>
		public Task<List<SimpleCommit>> GetCommitsOfProject(Uri serverUrl, long projectId, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
			string uri = Inv($"{CommitControllerBaseUrl}/{projectId}");
			return client.GetJsonAsync<List<SimpleCommit>>(uri, false, token);
		}

		public Task<List<Commit>> GetCommitsOfProject(Uri serverUrl, long projectId, ApplicationMatches appMatches, CancellationToken token = default)
        {
            if (appMatches == null)
            {
                throw new ArgumentNullException(nameof(appMatches));
            }

            // An empty checksum map is refused like a null one, with ArgumentNullException for
            // appMatches, before any request.
            if (appMatches.CheckSumsByAppGuid == null || appMatches.CheckSumsByAppGuid.Count <= 0)
            {
                throw new ArgumentNullException(nameof(appMatches));
            }

            IBasicClient client = GetClient(serverUrl, token);
            string uri = Inv($"{CommitControllerBaseUrl}/appmatches/{projectId}");
            return client.PostJsonAsync<ApplicationMatches, List<Commit>>(uri, appMatches, token);
		}

		public Task<Commit> GetCommitOfProject(Uri serverUrl, long projectId, long commitId, CancellationToken token = default)
        {
            IBasicClient client = GetClient(serverUrl, token);
            // Project 5, commit 12 gives "api/fs/commit/5/12".
            string uri = Inv($"{CommitControllerBaseUrl}/{projectId}/{commitId}");
            return client.GetJsonAsync<Commit>(uri, false, token);
		}
		
		public Task<Commit> AddCommitToProject(Uri serverUrl, CommitProject commit, CancellationToken token = default)
        {
			return GetClient(serverUrl, token).PostJsonAsync<CommitProject, Commit>(CommitControllerBaseUrl, commit, token);
        }

		#endregion
		
		
		#region Installations

		/// <summary>
		/// Updates a <see cref="InstalledPLCModelBinding"/> to the ZALDETOR server. Only
		/// those properties that are not null in <paramref name="changes"/> are updated.
		/// </summary>
		public Task<InstalledPLCModelBinding> PatchInstalledPlc(Uri serverUrl, long plcId, InstalledPLCModelBindingPatch changes, CancellationToken token = default)
		{
			// Sends a PATCH to the installation PLC route: plcId 42 gives
			// "api/db/source/installation/plc/42".
			if (changes == null)
			{
				throw new ArgumentNullException(nameof(changes));
			}

			IBasicClient client = GetClient(serverUrl, token);
			string uri = Inv($"{InstallationControllerBaseUrl}/plc/{plcId}");
			return client.PatchJsonAsync<InstalledPLCModelBindingPatch, InstalledPLCModelBinding>(uri, changes, token);
		}

		public Task<InstalledPLCModelBinding> GetInstalledPlc(Uri serverUrl, long plcId, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
			string uri = Inv($"{InstallationControllerBaseUrl}/plc/{plcId}");
			return client.GetJsonAsync<InstalledPLCModelBinding>(uri, false, token);
		}

		#endregion

		#region Communication Infrastructure
		public Task<CommunicationNodeModelBinding> AddCommunicationNode(Uri serverUrl, CommunicationNodeModelBindingPost node, CancellationToken token = default)
		{
			return GetClient(serverUrl, token).PostJsonAsync<CommunicationNodeModelBindingPost, CommunicationNodeModelBinding>(CommunicationNodeBaseUrl, node, token);
		}

		/// <summary>
		/// The path uses ordinary interpolation: id 7 gives "api/db/source/communication/nodes/7".
		/// </summary>
		public Task<CommunicationNodeModelBinding> GetCommunicationNode(Uri serverUrl, long id, CancellationToken token = default) =>
			GetClient(serverUrl, token).GetJsonAsync<CommunicationNodeModelBinding>($"{CommunicationNodeBaseUrl}/{id}", false, token);

		/// <summary>
		/// Queries all known gateways from the ZALDETOR server currently being configured. 
		/// </summary>
		/// <returns>List of all known gateway configurations.</returns>
		public Task<List<CommunicationNodeModelBinding>> GetKnownGatewaysFromServer(Uri serverUrl, CancellationToken token = default)
		{
			// A GET on the node collection route without an id returns every node the server
			// knows.
			return GetClient(serverUrl, token).GetJsonAsync<List<CommunicationNodeModelBinding>>(CommunicationNodeBaseUrl, false, token);
		}

		public Task<CommunicationNodeModelBinding> PutCommunicationNodeAsync(Uri serverUrl, long nodeId, CommunicationNodeModelBinding data, CancellationToken token = default)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			// The id in the path must equal data.ID: nodeId 3 with data.ID 4 throws
			// ArgumentOutOfRangeException before any request.
			if (nodeId != data.ID)
			{
				throw new ArgumentOutOfRangeException(nameof(nodeId));
			}

			IBasicClient client = GetClient(serverUrl, token);
			string uri = Inv($"{CommunicationNodeBaseUrl}/{nodeId}");
			return client.PutJsonAsync<CommunicationNodeModelBinding, CommunicationNodeModelBinding>(uri, data, token);
		}

		#endregion

		#region Applications

		/// <summary>
		/// Gets the project application by application id.
		/// </summary>
		/// <param name="appId">The application ID.</param>
		public Task<Application> GetProjectApplicationAsync(Uri serverUrl, long appId, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
			// Applications are looked up under the "by-id" segment, for example
			// "api/db/projectapplication/by-id/9".
			string uri = Inv($"{ProjectApplicationBaseUrl}/by-id/{appId}");
			return client.GetJsonAsync<Application>(uri, false, token);
		}

		public Task<BootApplicationInfo> GetBootApplicationAsync(Uri serverUrl, long appId, CancellationToken token = default)
		{
			IBasicClient client = GetClient(serverUrl, token);
			// Boot applications use their own route: appId 9 gives
			// "api/fs/source/bootapplication/9".
			string uri = Inv($"{BootApplicationBaseUrl}/{appId}");
			return client.GetJsonAsync<BootApplicationInfo>(uri, false, token);
		}

		#endregion
	}
}
