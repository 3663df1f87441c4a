// Stand-in for the host platform: progress of the plug-in cache's licence check.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class LicenseProgressEventArgs : EventArgs
    {
        public LicenseProgressEventArgs(string componentName, int completedJobs, int totalJobs)
        {
            ComponentName = componentName;
            CompletedJobs = completedJobs;
            TotalJobs = totalJobs;
        }

        public string ComponentName { get; }

        public int CompletedJobs { get; }

        public int TotalJobs { get; }
    }
}
