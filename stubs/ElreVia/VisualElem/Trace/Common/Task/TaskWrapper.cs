// Stand-in for the host platform: a task of the application by its name; its cycle time is the interval of the task
// object of that name below the application (a TIME literal, or a number in the task's interval unit).
using System;
using System.Globalization;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.VisualElem.Trace.Common.Task
{
    public class TaskWrapper : ITaskWrapper
    {
        public TaskWrapper(string stName)
        {
            Name = stName;
        }

        public string Name { get; }

        public ulong? GetTaskCycleTimeMicros(int nProjectHandle, Guid gdApplication)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid gdObject in objectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
                if (stub.Name != Name || !IsBelow(objectMgr, nProjectHandle, stub, gdApplication))
                    continue;
                ITaskObject task = objectMgr.GetObjectToRead(nProjectHandle, gdObject).Object as ITaskObject;
                if (null == task || string.IsNullOrEmpty(task.Interval))
                    return null;
                double dMicros;
                if (TraceConfigurationUtilities.ParseDurationMicros(task.Interval, out dMicros))
                    return (ulong)dMicros;
                double dValue;
                if (!double.TryParse(task.Interval, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                    return null;
                return TraceConfigurationUtilities.ParseDurationMicros("T#" + dValue.ToString(CultureInfo.InvariantCulture) + (task.IntervalUnit ?? "ms"), out dMicros) ? (ulong?)dMicros : null;
            }
            return null;
        }

        private static bool IsBelow(IObjectManager objectMgr, int nProjectHandle, IMetaObjectStub stub, Guid gdApplication)
        {
            for (Guid gdParent = stub.ParentObjectGuid; Guid.Empty != gdParent; gdParent = objectMgr.GetMetaObjectStub(nProjectHandle, gdParent).ParentObjectGuid)
            {
                if (gdParent == gdApplication)
                    return true;
            }
            return false;
        }
    }
}
