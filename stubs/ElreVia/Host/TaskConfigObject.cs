// Stand-in for the host platform: the task configuration of an application (its tasks lie below it).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{AE1DE277-A207-4A28-9EFB-456C06BD52F3}")]
    public class TaskConfigObject : PlainObject, ITaskConfigObject7, ILanguageModelProvider
    {
        private List<ITaskGroup> _taskGroups = new List<ITaskGroup>();

        public ITaskObject[] Tasks => MetaObject == null ? new ITaskObject[0]
            : MetaObject.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<ITaskObject>().ToArray();

        /// <summary>The older system events: the stand-in's runtime has none.</summary>
        public ISystemEvent CreateSystemEvent() => null;

        public TargetTaskInfo GetTargetTaskInfo() => new TargetTaskInfo();

        public ISystemEventList SystemEvents => null;

        public ITaskChecker Checker => null;

        public ITargetTaskInfo GetITargetTaskInfo() => null;

        public List<string> ExternalEvents { get; set; } = new List<string>();

        public List<ISysEvent> SystemEventList { get; set; } = new List<ISysEvent>();

        public ITaskGroup[] GetTaskGroups() => _taskGroups.ToArray();

        public void SetTaskGroups(ITaskGroup[] taskGroups) => _taskGroups = new List<ITaskGroup>(taskGroups);

        public ITaskGroup CreateTaskGroup() => null;

        public ITaskGroup GetTaskGroup(string stGroupname) => null;

        public IList<Guid> ParentTasks { get; private set; } = new List<Guid>();

        public bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication)
        {
            ParentTasks = new List<Guid>(parentTaskGuids);
            return true;
        }

        public bool UnregisterParentTasks()
        {
            ParentTasks = new List<Guid>();
            return true;
        }

        public bool AddExternalEvent(string stExternalEventName)
        {
            if (ExternalEvents.Contains(stExternalEventName))
                return false;
            ExternalEvents.Add(stExternalEventName);
            return true;
        }

        public bool RemoveExternalEvent(string stExternalEventName) => ExternalEvents.Remove(stExternalEventName);

        public bool UseTaskGroups => _taskGroups.Count > 0;

        /// <summary>No language model of its own here: the stand-in's build does not compile tasks.</summary>
        public string GetLanguageModel() => null;

        public override object Clone()
        {
            var clone = (TaskConfigObject)base.Clone();
            clone._taskGroups = new List<ITaskGroup>(_taskGroups);
            clone.ExternalEvents = new List<string>(ExternalEvents);
            clone.SystemEventList = new List<ISysEvent>(SystemEventList);
            clone.ParentTasks = new List<Guid>(ParentTasks);
            return clone;
        }
    }
}
