/*
 * Shows an application chosen by project handle and Guid, can refresh it, and is told whether
 * monitoring is active.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.ResourceView
{
    public interface IApplicationOverviewControl
    {
        void SetActiveApplication(int projectHandle, Guid activeApplication);

        void Refresh();

        void MonitorControlActive(bool monitoring);
    }
}
