/*
 * Exposes a task configuration object built from an instance that the component manager creates by
 * its object GUID, passing calls and properties through to that instance. The class adds its own
 * rules for where it may sit in the object tree: its parent must carry the type GUID of
 * DupApplicationObject, and its children must implement IDupTaskObject. CheckRelationships
 * combines both rules into one result code. A few members answer on their own instead of
 * forwarding: the IDupTaskConfigObject task list is gathered from the object tree below this
 * object, task groups are reported as unused, and the parent task list is always empty.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// This task configurater class wraps an instance of the standard
    /// TaskConfigObject class (_3S.ElreVia.TaskConfig.TaskConfigObject),
    /// which cannot be publically accessed from a plugin, and forwards
    /// its methods and properties to it.
    /// </summary>
    [TypeGuid("{94509C78-2B68-4A52-9769-E8491A7385A0}")]
    [StorageVersion("1.0.0.1")]
    public class DupTaskConfigObject : GenericObject2, ITaskConfigObject7, ILanguageModelProvider, IDupTaskConfigObject
    {
        // ReSharper disable once InconsistentNaming
        private readonly ITaskConfigObject7 _baseTaskConfigObject;

        // ReSharper disable once InconsistentNaming
        private readonly ILanguageModelProvider _baseLanguageModelProvider;

        /// <summary>
        /// Creates the wrapped instance once; both fields then point at that same object through
        /// two different interfaces.
        /// </summary>
        public DupTaskConfigObject()
        {
            object dumpTaskConfigObject = ComponentManager.Singleton.CreateInstance<object>(ObjectGuids.Elrevia.TaskConfigObject);

            // A direct cast, so construction fails with an InvalidCastException if the created
            // instance lacks either interface.
            _baseTaskConfigObject = (ITaskConfigObject7)dumpTaskConfigObject;
            _baseLanguageModelProvider = (ILanguageModelProvider)dumpTaskConfigObject;
        }

        public static bool IsAcceptableParent(IObject parentObject)
        {
            // Compares type GUIDs rather than CLR types, so a parent passes whenever its type GUID
            // equals the one declared for DupApplicationObject.
            return ProjectHelper.GetTypeGuid(parentObject) == ProjectHelper.GetTypeGuid(typeof(DupApplicationObject));
        }

        #region IObject Interface

        public bool CheckName(string stName)
        {
            return _baseTaskConfigObject.CheckName(stName);
        }

        public void HandleRenamed()
        {
            _baseTaskConfigObject.HandleRenamed();
        }

        public string GetPositionText(long nPosition)
        {
            return _baseTaskConfigObject.GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return _baseTaskConfigObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsAcceptableParent(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            // Accepts a type that implements IDupTaskObject or derives from one that does; a null
            // type yields false.
            return typeof(IDupTaskObject).IsAssignableFrom(childObjectType);
        }

        /// <summary>
        /// Returns -1 for an unacceptable parent, otherwise the 1-based position of the first
        /// rejected child, or 0 when every child is accepted. For example, with children [task,
        /// folder] where only the folder lacks IDupTaskObject, the loop stops at index 1 and
        /// returns 2.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!IsAcceptableParent(parentObject))
            {
                return -1;
            }

            // A null or empty child array skips the loop and counts as valid.
            if (childObjects != null && childObjects.Length > 0)
            {
                for (int index = 0; index < childObjects.Length; index++)
                {
                    IObject childObject = childObjects[index];

                    // Checks the runtime type of each child, so the actual object's interfaces
                    // decide, not the declared element type.
                    if (AcceptsChildObject(childObject.GetType()) == false)
                    {
                        return index + 1;
                    }
                }
            }

            return 0;
        }

        public IMetaObject MetaObject
        {
            // The meta object is kept on the wrapped instance; this class holds no copy of it.
            get => _baseTaskConfigObject.MetaObject;
            set => _baseTaskConfigObject.MetaObject = value;
        }

        public Guid Namespace => _baseTaskConfigObject.Namespace;
        #endregion

        #region Other Interface

        public bool CanRename => _baseTaskConfigObject.CanRename;

        public IEmbeddedObject[] EmbeddedObjects => _baseTaskConfigObject.EmbeddedObjects;

        public IUniqueIdGenerator UniqueIdGenerator => _baseTaskConfigObject.UniqueIdGenerator;
        #endregion

        #region ILanguageModelProvider Interface

        public string GetLanguageModel()
        {
            return _baseLanguageModelProvider.GetLanguageModel();
        }

        #endregion

        #region ITaskConfigObject Interface

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        public ISystemEvent CreateSystemEvent()
        {
#pragma warning disable 612
            // ReSharper disable once DeprecatedElement
            return _baseTaskConfigObject.CreateSystemEvent();
#pragma warning restore 612
        }

        [Obsolete("DO NOT USE. Use GetITargetTaskInfo of ITaskConfigObject2 instead")]
        public TargetTaskInfo GetTargetTaskInfo()
        {
#pragma warning disable 612
            // ReSharper disable once DeprecatedElement
            return _baseTaskConfigObject.GetTargetTaskInfo();
#pragma warning restore 612
        }

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        public ISystemEventList SystemEvents => _baseTaskConfigObject.SystemEvents;

        public ITaskChecker Checker => _baseTaskConfigObject.Checker;

        public ITaskObject[] Tasks => _baseTaskConfigObject.Tasks;

        #endregion

        #region ITaskConfigObject2 Interface

        public ITargetTaskInfo GetITargetTaskInfo()
        {
            return _baseTaskConfigObject.GetITargetTaskInfo();
        }
        #endregion

        #region ITasjkConfigObject3 Interface

        public List<string> ExternalEvents
        {
            get => _baseTaskConfigObject.ExternalEvents;
            set => _baseTaskConfigObject.ExternalEvents = value;
        }
        #endregion

        #region IDupTaskConfigObject Interface

        /// <summary>
        /// Explicit implementation, so callers holding the class type get the wrapped task array
        /// from Tasks instead. This version searches the objects below this one and returns a new
        /// list on each call, so changes a caller makes to it affect nothing here.
        /// </summary>
        IList<IDupTaskObject> IDupTaskConfigObject.Tasks
        {
            get
            {
                List<IDupTaskObject> tasks = new List<IDupTaskObject>();
                tasks.AddRange(this.FindAllObjectsBelow<IDupTaskObject>());
                return tasks;
            }
        }
        #endregion

        #region ITaskConfigObject4 Interface

        public List<ISysEvent> SystemEventList
        {
            get => _baseTaskConfigObject.SystemEventList;
            set => _baseTaskConfigObject.SystemEventList = value;
        }
        #endregion

        #region ITaskConfigObject5 Interface

        public ITaskGroup[] GetTaskGroups()
        {
            return _baseTaskConfigObject.GetTaskGroups();
        }

        public void SetTaskGroups(ITaskGroup[] taskGroups)
        {
            _baseTaskConfigObject.SetTaskGroups(taskGroups);
        }

        public ITaskGroup CreateTaskGroup()
        {
            return _baseTaskConfigObject.CreateTaskGroup();
        }

        public ITaskGroup GetTaskGroup(string stGroupname)
        {
            return _baseTaskConfigObject.GetTaskGroup(stGroupname);
        }
        #endregion

        #region ITaskConfigObject6 Interface

        public bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication)
        {
            return _baseTaskConfigObject.RegisterParentTasks(parentTaskGuids, guidDeviceApplication);
        }

        public bool UnregisterParentTasks()
        {
            return _baseTaskConfigObject.UnregisterParentTasks();
        }
        #endregion

        #region ITaskConfigObject7 Interface

        public bool AddExternalEvent(string stExternalEventName)
        {
            return _baseTaskConfigObject.AddExternalEvent(stExternalEventName);
        }

        public bool RemoveExternalEvent(string stExternalEventName)
        {
            return _baseTaskConfigObject.RemoveExternalEvent(stExternalEventName);
        }

        /// <summary>
        /// Answered locally, not forwarded: task groups are reported as unused whatever the wrapped
        /// object holds.
        /// </summary>
        public bool UseTaskGroups => false;

        /// <summary>
        /// A new empty list on each read, so anything a caller adds to it is discarded.
        /// </summary>
        public IList<Guid> ParentTasks => new List<Guid>();
        #endregion
    }
}
