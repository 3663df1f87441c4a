/*
 * Holds one task's identity and a set of named metrics, each pairing a TaskMetric description with
 * a TaskMetricValue that holds its current reading. Callers add metrics once per name, then update
 * them through SetMetricValue, which clamps to the metric's limits unless both limits are zero.
 * Clone copies field references, so a clone and its original share one metric dictionary and the
 * same value objects. A metric added or set through either one is seen by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ElreVia.Comms;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.MachineControlStudio.MonitoringProviders
{
    public class TaskDetails : ITaskDetails, ICloneable
    {
        private Guid _id;
        /// <summary>
        /// Keyed by metric name. Each entry pairs the metric's fixed description with its mutable
        /// value object.
        /// </summary>
        private IDictionary<string, KeyValuePair<ITaskMetric, ITaskMetricValue>>
            _metrics;
        private string _name;
        private bool _supportsMonitoring;
        private KindOfTask _taskType;

        /// <summary>
        /// Used only by Clone. It copies references, so _metrics is shared rather than duplicated.
        /// </summary>
        private TaskDetails(TaskDetails taskDetails)
        {
            _id = taskDetails._id;
            _metrics = taskDetails._metrics;
            _name = taskDetails._name;
            _supportsMonitoring = taskDetails._supportsMonitoring;
            _taskType = taskDetails._taskType;
        }

        internal TaskDetails(Guid id, string name, bool supportsMonitoring, KindOfTask taskType)
        {
            _id = id;

            _name = name;

            _metrics =
                new Dictionary<string, KeyValuePair<ITaskMetric, ITaskMetricValue>>();

            _supportsMonitoring = supportsMonitoring;

            _taskType = taskType;
        }

        internal TaskDetails(ITaskObject task, bool supportsMonitoring)
            : this(task.MetaObject.ObjectGuid, task.Name, supportsMonitoring, task.KindOf)
        {
        }

        /// <summary>
        /// A new random id is made on every construction, so two TaskDetails built from the same
        /// monitored task get different ids. The kind is always Ipc_Task_Class1.
        /// </summary>
        internal TaskDetails(MonitoredTaskObject task, bool supportsMonitoring)
            : this(Guid.NewGuid(), task.TaskName, supportsMonitoring, KindOfTask.Ipc_Task_Class1)
        {
        }

        public Guid Id
        {
            get { return _id; }
        }

        public IList<KeyValuePair<ITaskMetric, ITaskMetricValue>> Metrics
        {
            // Builds a new list on each call. The pairs in it still point at the live value
            // objects, so later SetMetricValue calls show through an earlier list.
            get { return _metrics.Values.ToList(); }
        }

        public string Name
        {
            get { return _name; }
        }

        public bool SupportsMonitoring
        {
            get { return _supportsMonitoring; }
        }

        public KindOfTask TaskType
        {
            get { return _taskType; }
        }

        public void AddMetric(ITaskMetric metric)
        {
            AddMetric(metric.Name, metric.DisplayName, metric.Units, metric.ValueFormat, metric.MinimumValue,
                metric.MaximumValue);
        }

        public void AddMetric(string name, string displayName, string units, string valueFormat)
        {
            // Both limits at zero act as the no-limit marker checked in SetMetricValue.
            AddMetric(name, displayName, units, valueFormat, 0d, 0d); // 0,0 -> no limits
        }

        public void AddMetric(string name, string displayName, string units, string valueFormat,
            double minimumValue, double maximumValue)
        {
            // A duplicate name is ignored without error. The first definition and its value are
            // kept.
            if (!_metrics.ContainsKey(name))
            {
                _metrics.Add(name,
                    new KeyValuePair<ITaskMetric, ITaskMetricValue>(new TaskMetric
                    {
                        Name = name,
                        DisplayName = displayName,
                        Units = units,
                        ValueFormat = valueFormat,
                        MinimumValue = minimumValue,
                        MaximumValue = maximumValue
                    }, new TaskMetricValue()));
            }
        }

        public object Clone()
        {
            return new TaskDetails(this);
        }

        /// <summary>
        /// Returns false for an unknown name and does not create the metric.
        /// </summary>
        public bool SetMetricValue(string name, double value)
        {
            if (!_metrics.ContainsKey(name))
            {
                return false;
            }

            // The pair is a copy, but its Value is a TaskMetricValue object, so writing
            // metric.Value.Value updates the stored entry.
            var metric = _metrics[name];
            // Exact zero test on both limits. For example, limits 0 and 0 with value 150 store 150
            // as given, while limits 0 and 100 send 150 through MathHelper.Clamp.
            if (metric.Key.MinimumValue == 0d && metric.Key.MaximumValue == 0d)
            {
                metric.Value.Value = value;
            }
            else
            {
                metric.Value.Value = MathHelper.Clamp(value, metric.Key.MinimumValue, metric.Key.MaximumValue);
            }
            return true;
        }
    }

    public class TaskMetric : ITaskMetric
    {
        private string _displayName;
        private double _maximumValue;
        private double _minimumValue;
        private string _name;
        private string _units;
        private string _valueFormat;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public double MaximumValue
        {
            get { return _maximumValue; }
            set { _maximumValue = value; }
        }

        public double MinimumValue
        {
            get { return _minimumValue; }
            set { _minimumValue = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        public string ValueFormat
        {
            get { return _valueFormat; }
            set { _valueFormat = value; }
        }
    }

    /// <summary>
    /// Mutable holder shared by reference through the metric pairs. It starts at 0 until
    /// SetMetricValue writes to it.
    /// </summary>
    public class TaskMetricValue : ITaskMetricValue
    {
        private double _value;

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
