using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Class to store and indicate some information about the case if a sync was already started but can't be commited as
    /// it failed at some point. So that the next attempt will see if the failed sync actually was on the server and continue from that
    /// rather then starting from the scratch and possibly creating identical but new versions on the server.
    /// </summary>
    public class ProjectSyncRetryInformation
    {
        /// <summary>
        /// The ID of the project we are currently syncing
        /// </summary>
        public long? ProjectID { get; set; }
        /// <summary>
        /// The ID of the commit that was used in the failed attempt (if any)
        /// </summary>
        public long? CommitID { get; set; }
        /// <summary>
        /// The ID of the DbApps, for which we already uploaded the bootApp
        /// </summary>
        public ISet<long> DbAppsWithUploadedBootAPp { get; } = new HashSet<long>();
    }
}
