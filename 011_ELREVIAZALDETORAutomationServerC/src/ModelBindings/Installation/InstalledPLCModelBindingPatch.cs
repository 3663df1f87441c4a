/*
 * Partial update of an installed PLC, standalone rather than built on the installed PLC base.
 * Flags, ids and states are nullable value types, and collections and strings are references, so
 * every field can stay unset in a request instead of taking a default. It covers name,
 * description, serial, sync flags, template and parameter setting ids, installation, scanned
 * version, related collections, debug session, last seen node, credential and connection state,
 * visu whitelist, notifications, user management activation, username and password.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Analyzer;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBindingPatch
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Serial { get; set; }

        public bool? SynchronizeApplications { get; set; }

        public bool? SynchronizeParameters { get; set; }

        public long? TemplateApplicationID { get; set; }

        public long? InstallationParameterSettingID { get; set; }

        public long? InstallationId { get; set; }

        public string VersionFromScan { get; set; }

        public ICollection<InstalledPLCProjectApplicationModelBinding> InstalledPLCProjectApplications { get; set; }

        public ICollection<TagInstalledPlcModelBinding> TagInstalledPlcs { get; set; }

        public ICollection<PlcCommunicationTransportModelBinding> Transports { get; set; }

        public ICollection<AnalyzerProjectInfo> AnalyzerProjects { get; set; }

        public DebugSession DebugSession { get; set; }

        public string LastSeenNodeName { get; set; }

        public CredentialState? LastCredentialState { get; set; }

        public IList<string> VisuWhitelist { get; set; }

        public bool? SuppressNotifications { get; set; }
        
        public ConnectionState? LastConnectionState { get; set; }
       
        public bool? ActivateUserManagement { get; set; }
        
        public string UserName { get; set; }
        
        public string Password { get; set; }
    }
}
