/*
 * Full read view of an installed PLC, built on the base holding name, serial, installation id and
 * device identification. It adds the id, set by the constructor, and related data: project
 * applications, tags, project, transports, analyzer projects, cached visus, debug session, last
 * credential and connection state, visu whitelist, notification flag and default visu user, plus
 * when and through which node the PLC was last seen.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Analyzer;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.User;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBinding : AbstractInstalledPLCModelBinding
    {
        public InstalledPLCModelBinding(long id, string name, string serial, long installationId, DeviceIdentification deviceId)
            : base(name, serial, installationId, deviceId)
        {
            this.Id = id;
        }

        public long Id { get; set; }

        public string ImagePath { get; set; }

        public ICollection<InstalledPLCProjectApplicationModelBinding> InstalledPLCProjectApplications { get; set; }

        public ICollection<TagInstalledPlcModelBinding> TagInstalledPlcs { get; set; }

        public ProjectModelBinding Project { get; set; }

        /// <summary>
        /// Not nullable: if never assigned it holds DateTime's default value.
        /// </summary>
        public DateTime LastSeenAt { get; set; }

        public string LastSeenNodeName { get; set; }

        public long? ProjectPlcId { get; set; }

        public virtual PlcCachedVisus CachedVisus { get; set; }

        public ICollection<PlcCommunicationTransportModelBinding> Transports { get; set; }

        public ICollection<AnalyzerProjectInfo> AnalyzerProjects { get; set; }

        public DebugSession DebugSession { get; set; }

        public CredentialState LastCredentialState { get; set; }

        public ConnectionState LastConnectionState { get; set; }

        public IList<string> VisuWhitelist { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? SuppressNotifications { get; set; }

        public VisuUserModelBinding DefaultVisuUser { get; set; }
    }
}
