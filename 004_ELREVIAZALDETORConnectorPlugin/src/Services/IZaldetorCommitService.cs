/*
 * Builds the commit payload for a project from its message, project and item blobs, and git remote
 * references.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorCommitService
	{
		CommitProject GetCommitProject(int projectHandle, long projectId, string message, BlobInformation projectBlob, Dictionary<JsonItemImpl, BlobInformation> itemBlobs, GitRemoteReferences gitRefs);
	}
}
