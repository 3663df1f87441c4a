/*
 * Tracks how much of its resource each controller task uses and pushes the figures into the task
 * list kept by the generic provider. When the task configuration changes, the list is rebuilt as a
 * synthetic "Global" entry plus one entry per configured task. Only the Global entry and the
 * listed task kinds get the two percentage metrics. OnInitialize obtains a monitor from the online
 * service, and StartMonitoring subscribes to it so each update in ApplicationMonitorUpdate
 * converts free-resource figures into used percentages. Reset clears the worst-case figures for
 * the whole application on the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;

namespace FenveZa.MachineControlStudio.MonitoringProviders.NGA
{
    [TypeGuid("{FA4E522C-9B63-40D4-A520-9BC6EB679CCB}")]
    public class NgaApplicationMonitoringProvider : GenericApplicationMonitoringProvider
    {
        /// <summary>
        /// Passed as the interval argument when the monitor is started; the unit is whatever the
        /// monitor's Start expects.
        /// </summary>
        private const int ApplicationMonitorInterval = 500;
        private const string GlobalTaskName = "Global";
        private const string UsedResourceMetricString = "UsedResource";
        private const string UsedResourceWorstCaseMetricString = "UsedResourceWorstCase";
        private INgaApplicationMonitor _applicationMonitor;
        /// <summary>
        /// Kept lower-case because OnTaskListChanged lower-cases each task's internal name before
        /// the lookup.
        /// </summary>
        private readonly List<String> _supportedTaskIds = new List<string>(){"position", "clock0", "clock1", "clock2", "clock3"};
        public override ResourceResetMode ResourceResetMode
        {
            get { return ResourceResetMode.PerApplication; }
        }

        /// <summary>
        /// Runs once per monitor update; results carry free percentages, and each is written to the
        /// matching entry as used percentage.
        /// </summary>
        private void ApplicationMonitorUpdate(ApplicationMonitorResult results)
        {
            if (results == null || results.Tasks == null || TasksDictionary == null)
            {
                return;
            }
            // The synthetic Global entry has a random Guid, so it is matched by name rather than
            // by key.
            var globalTask = results.Tasks.FirstOrDefault(t => String.Equals(t.ID.ToString(), GlobalTaskName, StringComparison.InvariantCultureIgnoreCase));
            if (globalTask != null)
            {
                // If no entry has that name, FirstOrDefault yields a default pair whose Value is
                // null, and the cast fails quietly.
                var globalTaskDetails = TasksDictionary.FirstOrDefault(t => String.Equals(t.Value.Name, GlobalTaskName, StringComparison.InvariantCultureIgnoreCase)).Value as TaskDetails;
                if (globalTaskDetails != null)
                {
                    // Used is the complement of free, so ResourceFree 35 gives 65 in "Resource
                    // Used".
                    globalTaskDetails.SetMetricValue(UsedResourceMetricString, 100 - globalTask.ResourceFree);
                    globalTaskDetails.SetMetricValue(UsedResourceWorstCaseMetricString, 100 - globalTask.ResourceFreeWorstCase);
                    UpdateTask(globalTaskDetails);
                }
            }
            
            // Every other result is matched case-insensitively to the entry whose display name
            // equals the result ID; unmatched IDs and non-TaskDetails entries are skipped.
            foreach (var task in results.Tasks.Where(t => !String.Equals(t.ID.ToString(), GlobalTaskName, StringComparison.InvariantCultureIgnoreCase)))
            {
                var taskDetails = TasksDictionary.FirstOrDefault(t => String.Equals(task.ID.ToString(), t.Value.Name, StringComparison.InvariantCultureIgnoreCase)).Value as TaskDetails;
                if (taskDetails != null)
                {
                    taskDetails.SetMetricValue(UsedResourceMetricString, 100 - task.ResourceFree);
                    taskDetails.SetMetricValue(UsedResourceWorstCaseMetricString, 100 - task.ResourceFreeWorstCase);
                    UpdateTask(taskDetails);
                }
            }
        }

        /// <summary>
        /// Each metric is a percentage with bounds 0 to 100 and format "#0", and starts at 0 until
        /// the first update arrives.
        /// </summary>
        protected override void AddMetricsToTask(TaskDetails taskDetails)
        {
            taskDetails.AddMetric(UsedResourceMetricString, "Resource Used", "%", "#0", 0, 100);
            taskDetails.SetMetricValue(UsedResourceMetricString, 0);
            taskDetails.AddMetric(UsedResourceWorstCaseMetricString, "Worst Case", "%", "#0", 0, 100);
            taskDetails.SetMetricValue(UsedResourceWorstCaseMetricString, 0);
        }

        protected override bool OnInitialize(Guid applicationId)
        {
            if (!base.OnInitialize(applicationId))
            {
                return false;
            }
            // The application object is read from the primary project; without it initialisation
            // fails.
            var application = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationId).Object as IApplicationObject4;
            if (application == null)
            {
                return false;
            }
            // The service is disposed after the call, but the monitor it returned is kept for
            // Start and Stop.
            using (var onlineService = HelperMethods.GetNgaOnlineService(application))
            {
                if (onlineService != null)
                {
                    _applicationMonitor = onlineService.GetApplicationMonitor();
                }
            }
            // Returns true even when no monitor was obtained; StartMonitoring and StopMonitoring
            // then do nothing.
            return true;
        }

        protected override void OnTaskListChanged()
        {
            // Cleared before the null check, so a missing task configuration leaves an empty list.
            TasksDictionary.Clear();
            
            if (TaskConfigObject == null)
            {
                return;
            }
            // A fresh Guid is made on every rebuild, so callers must not hold on to the Global
            // key.
            var globalTaskId = Guid.NewGuid();
            var globalTask = new TaskDetails(globalTaskId, GlobalTaskName, true, KindOfTask.CLASSIC_TASK);
            AddMetricsToTask(globalTask);
            TasksDictionary.Add(globalTaskId, globalTask);

            foreach (var task in TaskConfigObject.Tasks)
            {
                var ctTask = task as FenveZa.Elrevia.Plugins.ApplicationsProgramming.ICTTaskObject;
                if (ctTask == null || ctTask.CTTaskDefinition == null)
                {
                    continue;
                }

                // Only supported task kinds get metrics; the others are still listed, with false
                // passed to the constructor and no metrics.
                if (_supportedTaskIds.Contains(ctTask.CTTaskDefinition.InternalName.ToLower()))
                {
                    globalTask = new TaskDetails(task, true);
                    AddMetricsToTask(globalTask);
                }
                else
                {
                    globalTask = new TaskDetails(task, false);
                }
                // Keyed by the task object's Guid; tasks that are not CT tasks or lack a
                // definition were skipped above.
                TasksDictionary.Add(task.MetaObject.ObjectGuid, globalTask);
            }
        }
        
        protected override void StartMonitoring()
        {
            if (_applicationMonitor != null)
            {
                _applicationMonitor.MonitorUpdate += ApplicationMonitorUpdate;
                // Only task status is requested from the monitor.
                _applicationMonitor.Start(new List<ApplicationMonitorItems> { ApplicationMonitorItems.TaskStatus }, ApplicationMonitorInterval);
            }
        }

        protected override void StopMonitoring()
        {
            if (_applicationMonitor != null)
            {
                // Unsubscribing before Stop prevents late updates from reaching the handler.
                _applicationMonitor.MonitorUpdate -= ApplicationMonitorUpdate;
                _applicationMonitor.Stop();
            }
        }

        /// <summary>
        /// The argument is not used: the reset applies to the whole application, as
        /// ResourceResetMode states; it returns false when no application or online service is
        /// available.
        /// </summary>
        public override bool Reset(IDictionary<Guid, List<string>> taskMetricDictionary)
        {
            var application = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, ApplicationId).Object as IApplicationObject4;
            if (application != null)
            {
                using (var onlineService = HelperMethods.GetNgaOnlineService(application))
                {
                    if (onlineService != null)
                    {
                        return onlineService.ResetApplicationResourceWorstCase();
                    }
                }
            }
            return false;
        }
    }
}
