// Stand-in for the host platform: the task configuration of an application (its tasks lie below it).
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{AE1DE277-A207-4A28-9EFB-456C06BD52F3}")]
    public class TaskConfigObject : PlainObject, ITaskConfigObject7
    {
        public ITaskObject[] Tasks => MetaObject == null ? new ITaskObject[0]
            : MetaObject.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<ITaskObject>().ToArray();
    }
}
