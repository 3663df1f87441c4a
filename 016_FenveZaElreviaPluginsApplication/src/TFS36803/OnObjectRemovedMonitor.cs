namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.TFS36803
{
    using System;

    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using static _3S.ElreVia.Core.SystemInstances;

    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.Guids;

    /// <summary>
    /// Monitors object removed; the object is what we should recreate.
    /// </summary>
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.TFS36803.OnObjectRemovedMonitor")]
    [TypeGuid("{646492F0-BBAD-429D-8E5B-8F2D5D717FFA}")]
    public class OnObjectRemovedMonitor : ISystemInstanceRequiresInitialization
    {
        private const string TaskConfigObjName = "Task Configuration";

        // BUG TFS36803
        public void OnAllSystemInstancesAvailable()
        {
            // Subscribes once all system instances exist; there is no matching unsubscribe.
            ObjectMgr.ObjectRemoved += this.ObjectMgr_ObjectRemoved;
        }

        // BUG781
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // We have already hooked into the events of IDupTaskConfigObject being removed. The object is only
            // recreated if the command we are executing is a paste.
            IDupTaskConfigObject objectRemoved;

            // Recreation happens only while a paste command is executing; removals by other
            // commands are left alone.
            if ((objectRemoved = e.MetaObject.Object as IDupTaskConfigObject) != null &&
                APEnvironment.OperationManager.ExecutingCommands.Contains(CommandGuids.Elrevia.EditPasteCommand))
            {
                try
                {
                    // A fresh object is added under the removed one's parent with the same object
                    // guid, so references by guid keep resolving.
                    var taskConfig = ComponentManager.Singleton.CreateInstance<IObject>(ObjectGuids.Mcs.DupTaskConfigObject);
                    ObjectMgr.AddObject(
                        objectRemoved.MetaObject.ProjectHandle,
                        objectRemoved.MetaObject.ParentObjectGuid,
                        objectRemoved.MetaObject.ObjectGuid,
                        taskConfig,
                        TaskConfigObjName,
                        -1);
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }
        }
    }
}
