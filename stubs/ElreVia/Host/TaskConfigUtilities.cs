// Stand-in for the host platform: edits the tasks (TaskObject) of an application.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.TaskConfigUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8E7D6C5B-4A39-4F82-B1A0-9E8D7C6B5A49}")]
    public class TaskConfigUtilities : ITaskConfigUtilities3, ITaskConfigUtilities, ITaskConfigUtilities2
    {
        private int _nProjectHandle;
        private Guid _application;

        public void Initialize(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _application = new ObjectManagerUtilities().FindOwningObject(nProjectHandle, objectGuid, typeof(IApplicationObject))?.ObjectGuid ?? Guid.Empty;
        }

        public void Initialize2(int nProjectHandle, Guid objectGuid)
        {
            if (SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object is IApplicationObject)
            {
                _nProjectHandle = nProjectHandle;
                _application = objectGuid;
            }
            else
                Initialize(nProjectHandle, objectGuid);
        }

        private TaskObject FindTask(string stTaskName) =>
            new ObjectManagerUtilities().GetAllObjects(_nProjectHandle, typeof(TaskObject), _application).Cast<TaskObject>()
                .FirstOrDefault(t => stTaskName == null || string.Equals(t.MetaObject.Name, stTaskName, StringComparison.OrdinalIgnoreCase));

        public void AddTask(string stPou, string stTaskName, string stTaskGroup, int nPriority, bool bFreewheeling, bool bCreateTask)
        {
            TaskObject task = FindTask(stTaskName);
            if (task == null)
            {
                if (!bCreateTask || _application == Guid.Empty)
                    return;
                SystemInstances.ObjectMgr.AddObject(_nProjectHandle, _application, Guid.NewGuid(), new TaskObject { Priority = nPriority, TaskGroup = stTaskGroup }, stTaskName, -1);
                task = FindTask(stTaskName);
            }
            if (task.Pous.Contains(stPou))
                return;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, task.MetaObject.ObjectGuid);
            var modified = (TaskObject)meta.Object;
            modified.POUs.Add(modified.CreatePOU(stPou));
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
        }

        public void RemovePou(string stPou, bool bRemoveEmptyTask)
        {
            foreach (TaskObject task in new ObjectManagerUtilities().GetAllObjects(_nProjectHandle, typeof(TaskObject), _application).Cast<TaskObject>().ToList())
            {
                if (!task.Pous.Contains(stPou))
                    continue;
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, task.MetaObject.ObjectGuid);
                IList<IPouObject> calls = ((TaskObject)meta.Object).POUs;
                calls.Remove(calls.First(p => p.Name == stPou));
                SystemInstances.ObjectMgr.SetObject(meta, true, null);
                if (bRemoveEmptyTask && task.POUs.Count == 0)
                    SystemInstances.ObjectMgr.RemoveObject(_nProjectHandle, task.MetaObject.ObjectGuid);
            }
        }
    }
}
