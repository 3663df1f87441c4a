namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    using Base;
    using AutomationServerCommon.Source;
    using Utilities;
    using System.Collections.Generic;

    using _3S.ElreVia.Core;

    using AutomationServerCommon.Common;

    /// <summary>
    /// Service for converting the project data into a ZALDETOR stylized format.
    /// </summary>
    public interface ICASCommitService
    {
        /// <summary>
        /// Stringifies the project.
        /// </summary>
        /// <param name="projectHandle">The connected project.</param>
        /// <param name="projectId">The id of the ZALDETOR project.</param>
        /// <param name="message">The commit message.</param>
        /// <param name="projectBlob">The blob information of the project archive.</param>
        /// <param name="itemBlobs">The blob information of all the items inside the project archive as a key-value pair (item-blob).</param>
        /// <returns>The commit.</returns>
        CommitProject GetCommitProject(int projectHandle, long projectId, string message, BlobInformation projectBlob, Dictionary<JsonItemImpl, BlobInformation> itemBlobs);
    }
}
