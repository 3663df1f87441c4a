using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.TaskConfig;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.MonitoringProviders.Generic;

namespace FenveZa.MachineControlStudio.MonitoringProviders.DUP
{
    /// <summary>
    /// Monitors performance data for Unified application tasks.
    /// </summary>
    [TypeGuid("{52095A23-8D2A-4B0E-A65A-343F6A505B94}")]
    public class DupApplicationMonitoringProvider : GenericApplicationMonitoringProvider
    {
        /// <summary>
        /// The metric string for task time used.
        /// </summary>
        public const string TaskTimeUsedMetricString = "TaskTimeUsed";

        /// <summary>
        /// The GUID of the 1ms clock task.
        /// </summary>
        private Guid _clockTaskId;

        /// <summary>
        /// Whether the device has a 1ms clock task.
        /// </summary>
        private bool HasClockTask { get { return (_clockTaskId != Guid.Empty) && (TasksDictionary.ContainsKey(_clockTaskId) && (TasksDictionary[_clockTaskId] is TaskDetails)); } }

        /// <summary>
        /// Reference to the ICTApplication object for the entity being monitored
        /// </summary>
        private ICTApplication _ctApplicationObject;

        /// <summary>
        /// DUP_EXE resets become task resets on Unified devices
        /// </summary>
        public override ResourceResetMode ResourceResetMode { get { return ResourceResetMode.PerTask; } }

        /// <summary>
        /// Whether the current application is targeted at Derivative drives
        /// </summary>
        private bool _isDerivativeDriveType;

        /// <summary>
        /// Updates the clock task time used metric from the monitored parameter.
        /// </summary>
        private void ParameterValueManager_MonitoredValueChanged(bool parameterOk, ParameterIDAndValueAndDPs parameterInfo)
        {
            if (parameterOk)
            {
                int parameter = parameterInfo.ParameterID.Parameter;
                // 39 and 51 are the parameters requested in StartMonitoring for the two drive
                // families. A change to either one updates the clock task.
                if (parameter == 39 || parameter == 51)
                {
                    if (HasClockTask)
                    {
                        ((TaskDetails)TasksDictionary[_clockTaskId]).SetMetricValue(TaskTimeUsedMetricString, parameterInfo.Value.INTData / 10d);
                        // UpdateTask is given a clone, not the object stored in the dictionary.
                        UpdateTask(((ICloneable)TasksDictionary[_clockTaskId]).Clone() as TaskDetails);
                    }
                }
            }
        }

        /// <summary>
        /// Add application specific metrics to the task details.
        /// </summary>
        /// <param name="taskDetails">task details</param>
        protected override void AddMetricsToTask(TaskDetails taskDetails)
        {
            taskDetails.AddMetric(DupApplicationMonitoringProvider.TaskTimeUsedMetricString, "Task Time Used", "%", "#0.0", 0, 100);
            // Starts at 0 until the first parameter update arrives.
            taskDetails.SetMetricValue(DupApplicationMonitoringProvider.TaskTimeUsedMetricString, 0);
        }

        /// <summary>
        /// Initialize provider for the specified application.
        /// </summary>
        /// <param name="applicationId">application GUID</param>
        protected override bool OnInitialize(Guid applicationId)
        {
            if (!base.OnInitialize(applicationId))
            {
                return false;
            }

            _3S.ElreVia.Core.Objects.IMetaObject appMetaObject = ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, ApplicationId);

            _ctApplicationObject = appMetaObject.Object as ICTApplication;
            _isDerivativeDriveType = _ctApplicationObject != null && _ctApplicationObject.IsDerivative;

            return (_ctApplicationObject != null);
        }

        /// <summary>
        /// Updates task list after a change to the task configuration.
        /// </summary>
        protected override void OnTaskListChanged()
        {
            _clockTaskId = Guid.Empty;
            // The clock task id and the dictionary are rebuilt together, so HasClockTask never
            // points at a task that has been removed.
            TasksDictionary.Clear();

            if (TaskConfigObject != null)
            {
                foreach (ITaskObject taskObject in TaskConfigObject.Tasks)
                {
                    TaskDetails taskDetails;

                    // only one 1ms clock task per device is supported
                    if (taskObject.KindOf == (KindOfTask)1)
                    {
                        // When there are several tasks of this kind, only the first one supplies
                        // the time used metric. All of them still get the metric added.
                        if (_clockTaskId == Guid.Empty)
                        {
                            _clockTaskId = taskObject.MetaObject.ObjectGuid;
                        }

                        taskDetails = new TaskDetails(taskObject, true);
                        AddMetricsToTask(taskDetails);
                    }
                    else
                    {
                        taskDetails = new TaskDetails(taskObject, false);
                    }

                    TasksDictionary.Add(taskObject.MetaObject.ObjectGuid, taskDetails);
                }
            }
        }

        private IParameterValueManager _parameterValueManager;

        /// <summary>
        /// Setup monitoring
        /// </summary>
        protected override void StartMonitoring()
        {
            if (HasClockTask)
            {
                try
                {
                    _parameterValueManager = HelperMethods.GetApplicationParameterValueManager(_ctApplicationObject);
                    if (_parameterValueManager == null)
                    {
                        return;
                    }

                    // The handler is attached before the monitor is added, so no early value
                    // change is missed.
                    _parameterValueManager.MonitoredValueChanged += new MonitoredValueChangeEventHandler(ParameterValueManager_MonitoredValueChanged);

                    if (_isDerivativeDriveType)
                    {
                        // Derivative
                        _parameterValueManager.AddParameterValueMonitor(98, 39, true);
                    }
                    else
                    {
                        // LT/LXM/SI
                        _parameterValueManager.AddParameterValueMonitor(11, 51, true);
                    }
                }
                catch (Exception)
                {
                    // Any failure during setup undoes the subscription through StopMonitoring
                    // rather than leaving it half set up.
                    StopMonitoring();
                }
            }
        }

        /// <summary>
        /// Stop monitoring
        /// </summary>
        protected override void StopMonitoring()
        {
            if (_parameterValueManager != null)
            {
                // The manager is disposed here, so StartMonitoring has to fetch a new one again.
                _parameterValueManager.MonitoredValueChanged -= new MonitoredValueChangeEventHandler(ParameterValueManager_MonitoredValueChanged);
                ((IDisposable)_parameterValueManager).Dispose();
            }
        }

        /// <summary>
        /// The Unified Instance class cannot support Remote Procedure Calls to
        /// reset the resource.
        /// </summary>
        public override bool Reset(IDictionary<Guid, List<string>> taskMetricDictionary)
        {
            // This Unified-specific application monitor is used for 1ms-running
            // applications only, so tasks and metrics are not used here.
            return false;
        }
    }
}
