/*
 * Starts and stops monitoring of an application given by its Guid and reports whether monitoring
 * is on.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.ResourceView
{
    public interface IApplicationMonitorControl
    {
        bool IsMonitoring { get; }

        void StartMonitoring(Guid applicationId);

        void StopMonitoring(Guid applicationId);
    }
}
