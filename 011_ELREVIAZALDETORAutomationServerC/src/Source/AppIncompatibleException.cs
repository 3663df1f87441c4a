/*
 * Exception raised for an incompatible application, together with the record describing that
 * application for the scheduler: names, application id, build checksum, commit and its previous
 * status.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class AppIncompatibleException : Exception
    {
        public AppInfoForAppScheduler AppInfo { get; }

        /// <summary>
        /// No message is passed to the base Exception, so Message holds the default text and the
        /// details live only in AppInfo.
        /// </summary>
        public AppIncompatibleException(AppInfoForAppScheduler appInfo)
        {
            AppInfo = appInfo;
        }
    }

    public class AppInfoForAppScheduler
    {
        /// <summary>
        /// Every value is required here; Commit is a string, unlike the numeric CommitID on
        /// Application.
        /// </summary>
        public AppInfoForAppScheduler(string appName, string deviceName, string projectName, long applicationId, string buildChecksum, string commit, ApplicationStatus previousAppStatus)
        {
            AppName = appName;
            DeviceName = deviceName;
            ProjectName = projectName;
            ApplicationId = applicationId;
            BuildChecksum = buildChecksum;
            Commit = commit;
            PreviousAppStatus = previousAppStatus;
        }

        public string AppName { get; set; }
        public string DeviceName { get; set; }
        public string ProjectName { get; set; }
        public string Commit { get; set; }
        public ApplicationStatus PreviousAppStatus { get; set; }
        public string BuildChecksum { get; set; }
        public long ApplicationId { get; set; }
    }
}
