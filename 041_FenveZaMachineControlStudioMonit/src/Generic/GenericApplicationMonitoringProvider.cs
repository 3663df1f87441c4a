/*
 * Reports an application's run state and its tasks' timing metrics, keyed by the application id
 * given to Initialize. Initialize rebuilds the task dictionary, subscribes to online and
 * project-object events, raises the first status, and starts monitoring if the application is
 * already logged in. Monitoring creates an online watch for each task metric, and each watch
 * update writes a value into its TaskDetails and raises TaskChanged. Logout and disposal release
 * the watches, and Reset writes zero to every watched variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.TaskConfig;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.MonitoringProviders.Generic
{
	[TypeGuid("{3D23946E-BE49-489C-B3EC-2E11691DCB53}")]
	public class GenericApplicationMonitoringProvider : MonitoringProviderBase, IApplicationMonitoringProvider
	{
		private Guid _applicationId;
		/// <summary>
		/// Maps each online watch to its metric name and owning task id. It stays null until
		/// StartMonitoring first runs.
		/// </summary>
		private Dictionary<IOnlineVarRef, Tuple<string, Guid>> _onlineVariableMonitors;
		private ITaskConfigObject _taskConfigObject;
		private Dictionary<Guid, ITaskDetails> _tasks;
		private string _statusString = "Unknown";

		/// <summary>
		/// Application Monitoring Provider constructor
		/// </summary>
		public GenericApplicationMonitoringProvider()
		{
			_tasks = new Dictionary<Guid, ITaskDetails>();
		}

		public event EventHandler<ApplicationStatusChangedEventArgs> ApplicationStatusChanged;

		public event EventHandler<TaskChangedEventArgs> TaskChanged;

		public event EventHandler TaskListChanged;

		protected Guid ApplicationId
		{
			get
			{
				return _applicationId;
			}
		}

		protected ITaskConfigObject TaskConfigObject
		{
			get
			{
				// Only a non-null result is cached, so the lookup repeats until a task
				// configuration object is found below the application.
				return _taskConfigObject ?? (_taskConfigObject = ProjectHelper.FindObjectBelow<ITaskConfigObject>(_applicationId));
			}
		}

		protected Dictionary<Guid, ITaskDetails> TasksDictionary
		{
			get
			{
				return _tasks;
			}
			set
			{
				_tasks = value;
			}
		}

		public override OnlineRequirement OnlineRequirement
		{
			get
			{
				return OnlineRequirement.Online;
			}
		}

		public virtual ResourceResetMode ResourceResetMode
		{
			get
			{
				return ResourceResetMode.PerApplication;
			}
		}

		public string StatusString
		{
			get
			{
				return _statusString;
			}
		}

		public IEnumerable<ITaskDetails> Tasks
		{
			get
			{
				// Returns a copy, so callers can keep enumerating while OnTaskListChanged clears
				// and refills the dictionary.
				return _tasks.Values.ToList();
			}
		}

		private void onlineVarRef_Changed(IOnlineVarRef onlineVarRef)
		{
			// Failed reads and empty raw values are ignored. Otherwise the value is converted to
			// double and stored under the metric name recorded for this watch.
			if (onlineVarRef.State == VarRefState.Succeeded && onlineVarRef.RawValue.Length > 0)
			{
				if (_onlineVariableMonitors.ContainsKey(onlineVarRef))
				{
					var taskId = _onlineVariableMonitors[onlineVarRef].Item2;
					// A watch whose task id is no longer in the dictionary, for example after the
					// task list was rebuilt, updates nothing.
					if (TasksDictionary.TryGetValue(taskId, out var details) && details is TaskDetails task)
					{
						task.SetMetricValue(
							_onlineVariableMonitors[onlineVarRef].Item1,
							Convert.ToDouble(onlineVarRef.Value));
						UpdateTask(TasksDictionary[taskId]);
					}
				}
			}
		}

		private void ObjectMgr_OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Refreshes the task list once, and only when the modified object is a direct child of
			// the task configuration object in the same project.
			if (TaskConfigObject != null && TaskConfigObject.MetaObject != null && e.ProjectHandle == TaskConfigObject.MetaObject.ProjectHandle)
			{
				foreach (var child in TaskConfigObject.MetaObject.SubObjectGuids)
				{
					if (e.ObjectGuid == child)
					{
						UpdateTaskList();
						return;
					}
				}
			}
		}

		private void ObjectMgr_OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (TaskConfigObject != null && TaskConfigObject.MetaObject != null)
			{
				var metaObject = TaskConfigObject.MetaObject;
				// A removed object is matched by its parent being the task configuration object,
				// not by searching SubObjectGuids.
				if (e.MetaObject.ProjectHandle == metaObject.ProjectHandle && e.MetaObject.ParentObjectGuid == metaObject.ObjectGuid)
				{
					UpdateTaskList();
				}
			}
		}

		private void ObjectMgr_OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (TaskConfigObject != null && TaskConfigObject.MetaObject != null && e.ProjectHandle == TaskConfigObject.MetaObject.ProjectHandle)
			{
				foreach (var child in TaskConfigObject.MetaObject.SubObjectGuids)
				{
					if (e.ObjectGuid == child)
					{
						UpdateTaskList();
						return;
					}
				}
			}
		}

		private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			if (e.GuidObject == _applicationId)
			{
				StopMonitoring();
			}
		}

		private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			if (e.GuidObject == _applicationId)
			{
				StartMonitoring();
			}
		}

		private void OnlineMgr_ApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			if (e.GuidObject == _applicationId)
			{
				StatusChanged();
			}
		}

		private void StatusChanged()
		{
			// The status string is refreshed before the event is raised, so handlers get the new
			// text. If the application cannot be found, the previous string is kept, which starts
			// as "Unknown".
			OnStatusChanged();

			var ev = ApplicationStatusChanged;
			if (ev != null)
			{
				ev(this, new ApplicationStatusChangedEventArgs(_statusString));
			}
		}

		private void UpdateTaskList()
		{
			// The dictionary is rebuilt before TaskListChanged fires, so listeners reading Tasks
			// see the new list. Existing watches are not recreated here.
			OnTaskListChanged();

			var ev = TaskListChanged;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}

		protected virtual void AddMetricsToTask(TaskDetails taskDetails)
		{
			// Each key is used as a variable name by StartMonitoring, and every metric starts at 0
			// until its first watch update.
			taskDetails.AddMetric("dwLastCycleTime", "Cycle Time", "μs", "#0");
			taskDetails.SetMetricValue("dwLastCycleTime", 0);
			taskDetails.AddMetric("dwAverageCycleTime", "Average", "μs", "#0");
			taskDetails.SetMetricValue("dwAverageCycleTime", 0);
			taskDetails.AddMetric("dwCycleCount", "Cycle Count", "", "#0");
			taskDetails.SetMetricValue("dwCycleCount", 0);
			taskDetails.AddMetric("dwMaxCycleTime", "Maximum", "μs", "#0");
			taskDetails.SetMetricValue("dwMaxCycleTime", 0);
			taskDetails.AddMetric("dwMinCycleTime", "Minimum", "μs", "#0");
			taskDetails.SetMetricValue("dwMinCycleTime", 0);
			taskDetails.AddMetric("diJitter", "Jitter", "μs", "#0");
			taskDetails.SetMetricValue("diJitter", 0);
		}

		protected sealed override void Dispose(bool disposing)
		{
			// Sealed so that subclasses extend cleanup through OnDispose. It unsubscribes all six
			// handlers and releases the watches whatever the value of disposing.
			OnDispose(disposing);
		}

		protected virtual void OnDispose(bool disposing)
		{
			SystemInstances.OnlineMgr.AfterApplicationLogin -= OnlineMgr_AfterApplicationLogin;
			SystemInstances.OnlineMgr.AfterApplicationLogout -= OnlineMgr_AfterApplicationLogout;
			SystemInstances.OnlineMgr.ApplicationStateChanged -= OnlineMgr_ApplicationStateChanged;
			SystemInstances.ObjectMgr.ObjectModified -= ObjectMgr_OnObjectModified;
			SystemInstances.ObjectMgr.ObjectRemoved -= ObjectMgr_OnObjectRemoved;
			SystemInstances.ObjectMgr.ObjectRenamed -= ObjectMgr_OnObjectRenamed;
			StopMonitoring();
		}

		protected virtual bool OnInitialize(Guid applicationId)
		{
			// An empty id, or an id with no object in the primary project, returns false before
			// any handler is subscribed. In the second case _applicationId is still set.
			if (applicationId != Guid.Empty)
			{
				_applicationId = applicationId;

				var metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(
					SystemInstances.Engine.Projects.PrimaryProject.Handle, _applicationId);

				if (metaObject == null)
				{
					return false;
				}

				SystemInstances.OnlineMgr.AfterApplicationLogin += OnlineMgr_AfterApplicationLogin;
				SystemInstances.OnlineMgr.AfterApplicationLogout += OnlineMgr_AfterApplicationLogout;
				SystemInstances.OnlineMgr.ApplicationStateChanged += OnlineMgr_ApplicationStateChanged;

				SystemInstances.ObjectMgr.ObjectModified += ObjectMgr_OnObjectModified;
				SystemInstances.ObjectMgr.ObjectRemoved += ObjectMgr_OnObjectRemoved;
				SystemInstances.ObjectMgr.ObjectRenamed += ObjectMgr_OnObjectRenamed;

				// The initial task list is built only after the handlers are subscribed.
				UpdateTaskList();

				return true;
			}

			return false;
		}

		protected void OnStatusChanged()
		{
			var applicationStateChange = SystemInstances.OnlineMgr.GetApplication(_applicationId);
			if (applicationStateChange != null)
			{
				// Breakpoint and Step both show as "Debugging", and any state not listed shows as
				// "Offline".
				switch (applicationStateChange.ApplicationState)
				{
					case ApplicationState.Breakpoint:
					case ApplicationState.Step:
						_statusString = "Debugging";
						break;

					case ApplicationState.Run:
						_statusString = "Running";
						break;

					case ApplicationState.SingleCycle:
						_statusString = "Single Cycle";
						break;

					case ApplicationState.Stop:
						_statusString = "Stopped";
						break;

					case ApplicationState.System:
						_statusString = "System";
						break;

					default:
						_statusString = "Offline";
						break;
				}
			}
		}

		protected virtual void OnTaskListChanged()
		{
			// Tasks are keyed by their object GUID, and AddMetricsToTask gives each one its metric
			// set.
			TasksDictionary.Clear();

			if (TaskConfigObject != null)
			{
				foreach (var task in TaskConfigObject.Tasks)
				{
					var taskDetails = new TaskDetails(task, true);

					TasksDictionary.Add(task.MetaObject.ObjectGuid, taskDetails);

					AddMetricsToTask(taskDetails);
				}
			}
		}

		protected virtual void StartMonitoring()
		{
			// Each call starts a fresh map. Earlier watches are released only by StopMonitoring.
			_onlineVariableMonitors = new Dictionary<IOnlineVarRef, Tuple<string, Guid>>();

			foreach (var task in Tasks)
			{
				foreach (var metric in task.Metrics)
				{
					var metricName = metric.Key.Name;

					// For a task "MainTask" and the metric "dwCycleCount", this builds
					// "__MainTask.dwCycleCount".
					var varExpr = string.Format("__{0}.{1}", task.Name, metricName);

					IVarRef varRef;
					try
					{
						varRef = SystemInstances.LanguageModelMgr.GetVarReference(ApplicationId, varExpr);
					}
					catch (ArgumentException)
					{
						// Wrong format: just continue
						continue;
					}

					// Only watch the variable if its type can be explicitly determined
					if (varRef != null && varRef.WatchExpression != null && varRef.WatchExpression.Type != null)
					{
						var varRefOnline = SystemInstances.OnlineMgr.CreateWatch(varRef);
						if (varRefOnline != null)
						{
							// The metric name and task id recorded here are how
							// onlineVarRef_Changed routes each value to its task.
							_onlineVariableMonitors.Add(varRefOnline, new Tuple<string, Guid>(metricName, task.Id));
							varRefOnline.Changed += new OnlineVarRefEventHandler(onlineVarRef_Changed);
						}
					}
				}
			}
		}

		protected virtual void StopMonitoring()
		{
			// The handler is detached before Release, so a released watch no longer calls back.
			// Clear keeps the map for the next StartMonitoring.
			if (_onlineVariableMonitors != null)
			{
				foreach (var varRef in _onlineVariableMonitors.Keys)
				{
					varRef.Changed -= onlineVarRef_Changed;
					varRef.Release();
				}

				_onlineVariableMonitors.Clear();
			}
		}

		protected void UpdateTask(ITaskDetails taskDetails)
		{
			// Copying the delegate to a local means a handler removed between the null check and
			// the call is not a problem.
			var ev = TaskChanged;
			if (ev != null)
			{
				ev(this, new TaskChangedEventArgs(taskDetails));
			}
		}

		public bool Initialize(Guid applicationId)
		{
			// ensure this is re-initialised as many application monitoring providers will rely on
			// the call to Initialize() to maintain sub-collections/members - as per the similar
			// patten used for resources (see ResourceMonitoringProvider)
			TasksDictionary = new Dictionary<Guid, ITaskDetails>();

			if (!OnInitialize(applicationId))
			{
				return false;
			}

			// The status is computed and raised before any watches exist. When the application is
			// not logged in yet, the login handler starts monitoring later.
			StatusChanged();

			var application = SystemInstances.OnlineMgr.GetApplication(_applicationId);
			if (application.IsLoggedIn)
			{
				StartMonitoring();
			}

			return true;
		}

		/// <param name="taskMetricDictionary"></param>
		/// <returns></returns>
		public virtual bool Reset(IDictionary<Guid, List<string>> taskMetricDictionary)
		{
			try
			{
				foreach (var varRef in _onlineVariableMonitors.Keys)
				{
					if (varRef != null)
					{
						// Sets each watch's prepared value to 0 and then writes them all in one
						// WriteVariables call. Any exception makes Reset return false rather than
						// propagate.
						varRef.PreparedValue = 0;
					}
				}
				SystemInstances.OnlineMgr.GetApplication(_applicationId).WriteVariables(_onlineVariableMonitors.Keys.ToArray());
				return true;
			}
			catch { return false; }
		}
	}
}
