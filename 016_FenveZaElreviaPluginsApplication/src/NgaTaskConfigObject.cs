/*
 * Wraps a host task configuration object, created through the component manager, and forwards most
 * IObject, language-model and task-configuration members to it, while deciding parent and child
 * relationships itself. A parent is accepted when its type GUID equals that of
 * NgaApplicationObject, and children must implement INgaTaskObject. The plugin's own task list is
 * gathered from the project tree rather than from the wrapped object. Task groups, parent-task
 * registration and external-event edits are rejected with NotSupportedException.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    // using _3S.ElreVia.LibraryManagerObject; (not in the host stand-in; nothing of it is used)
    using _3S.ElreVia.TaskConfig;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Collections.Generic;

    [StorageVersion("1.0.0.1")]
    [TypeGuid(guidString: "{504D9103-92F3-4319-A1AB-CDBEB8AB2999}")]
    /// <summary>
    /// Task configuration object for the Compositor
    /// </summary>
    public class NgaTaskConfigObject
        : GenericObject2
        , ITaskConfigObject7
        , ILanguageModelProvider
        , INgaTaskConfigObject
    {
        /// <summary>
        /// Both fields hold the same host instance cast to two interfaces, so state changed through
        /// one is seen through the other.
        /// </summary>
        private readonly ITaskConfigObject7 _baseTaskConfigObject;
        private readonly ILanguageModelProvider _baseLanguageModelProvider;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NgaTaskConfigObject class.
        /// </summary>
        public NgaTaskConfigObject()
        {
            // The instance is created untyped and then cast; if it does not implement
            // ITaskConfigObject7 or ILanguageModelProvider, the cast throws InvalidCastException
            // and construction fails.
            var baseObject = ComponentManager
                .Singleton
                .CreateInstance<object>(
                    type: ObjectGuids.Elrevia.TaskConfigObject);

            this._baseTaskConfigObject = (ITaskConfigObject7)baseObject;
            this._baseLanguageModelProvider = (ILanguageModelProvider)baseObject;
        }

        #endregion Constructors

        /// <summary>
        /// Compares type GUIDs rather than CLR types, so any parent whose type GUID equals
        /// NgaApplicationObject's is accepted; the relationship checks here and the factory's
        /// parent check both rely on it.
        /// </summary>
        public static bool IsAcceptableParent(IObject parentObject)
        {
            return ProjectHelper.GetTypeGuid(parentObject)
                == ProjectHelper.GetTypeGuid(typeof(NgaApplicationObject));
        }

        #region IObject Members

        public bool CheckName(string stName) => this._baseTaskConfigObject.CheckName(stName);

        public void HandleRenamed() => this._baseTaskConfigObject.HandleRenamed();

        public string GetPositionText(long nPosition) => this._baseTaskConfigObject.GetPositionText(nPosition);

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
            => this._baseTaskConfigObject.GetContentString(ref nPosition, ref nLength, bWord);

        public bool AcceptsParentObject(IObject parentObject)
        {
            return NgaTaskConfigObject.IsAcceptableParent(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            // Accepts INgaTaskObject itself or any type implementing it; every other task type is
            // refused.
            return typeof(INgaTaskObject).IsAssignableFrom(childObjectType);
        }

        /// <summary>
        /// Returns -1 for an unacceptable parent, otherwise the 1-based index of the first refused
        /// child, or 0 when all pass. For example, children [an INgaTaskObject, some other object]
        /// give 2. A null or empty array returns 0.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!NgaTaskConfigObject.IsAcceptableParent(parentObject))
            {
                return -1;
            }

            if (childObjects != null && childObjects.Length > 0)
            {
                for (int index = 0; index < childObjects.Length; index++)
                {
                    IObject childObject = childObjects[index];
                    // Uses the child's runtime type, so each child instance must itself implement
                    // INgaTaskObject.
                    if (!((IObject)this).AcceptsChildObject(childObject.GetType()))
                    {
                        return index + 1;
                    }
                }
            }
            return 0;
        }

        public IMetaObject MetaObject
        {
            get => this._baseTaskConfigObject.MetaObject;
            set => this._baseTaskConfigObject.MetaObject = value;
        }

        public Guid Namespace => this._baseTaskConfigObject.Namespace;

        public bool CanRename => this._baseTaskConfigObject.CanRename;

        public IEmbeddedObject[] EmbeddedObjects => this._baseTaskConfigObject.EmbeddedObjects;

        public IUniqueIdGenerator UniqueIdGenerator => this._baseTaskConfigObject.UniqueIdGenerator;

        #endregion IObject Members

        #region ILanguageModelProvider Members

        public string GetLanguageModel()
        {
            return this._baseLanguageModelProvider.GetLanguageModel();
        }

        #endregion ILanguageModelProvider Members

        #region ITaskConfigObject2 Members

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        public ISystemEvent CreateSystemEvent()
        {
            return this._baseTaskConfigObject.CreateSystemEvent();
        }

        [Obsolete("DO NOT USE. Use GetITargetTaskInfo of ITaskConfigObject2 instead")]
        public TargetTaskInfo GetTargetTaskInfo()
        {
            return this._baseTaskConfigObject.GetTargetTaskInfo();
        }

        [Obsolete("DO NOT USE. Use ISysEvent instead.")]
        public ISystemEventList SystemEvents => this._baseTaskConfigObject.SystemEvents;

        public ITaskChecker Checker => this._baseTaskConfigObject.Checker;

        public ITaskObject[] Tasks => this._baseTaskConfigObject.Tasks;

        public ITargetTaskInfo GetITargetTaskInfo()
        {
            return this._baseTaskConfigObject.GetITargetTaskInfo();
        }

        public List<string> ExternalEvents
        {
            get => this._baseTaskConfigObject.ExternalEvents;
            set => this._baseTaskConfigObject.ExternalEvents = value;
        }

        IList<INgaTaskObject> INgaTaskConfigObject.Tasks
        {
            // Builds a new list on each read from the INgaTaskObject instances found below this
            // object in the project, so it can differ from the wrapped Tasks array, and editing
            // the returned list does not change the project.
            get
            {
                var tasks = new List<INgaTaskObject>();
                tasks.AddRange(ProjectHelper.FindAllObjectsBelow<INgaTaskObject>(this));

                return tasks;
            }
        }

        public List<ISysEvent> SystemEventList
        {
            get => this._baseTaskConfigObject.SystemEventList;

            set => this._baseTaskConfigObject.SystemEventList = value;
        }

        /// <summary>
        /// Task groups are not supported here, which matches UseTaskGroups reporting false.
        /// </summary>
        public ITaskGroup[] GetTaskGroups()
        {
            throw new NotSupportedException();
        }

        public void SetTaskGroups(ITaskGroup[] taskGroups)
        {
            throw new NotSupportedException();
        }

        public ITaskGroup CreateTaskGroup()
        {
            throw new NotSupportedException();
        }

        public ITaskGroup GetTaskGroup(string stGroupname)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Parent-task registration and external-event edits throw as well, and ParentTasks returns
        /// a new empty list on each read.
        /// </summary>
        public bool RegisterParentTasks(Guid[] parentTaskGuids, Guid guidDeviceApplication)
        {
            throw new NotSupportedException();
        }

        public bool UnregisterParentTasks()
        {
            throw new NotSupportedException();
        }

        public bool AddExternalEvent(string stExternalEventName)
        {
            throw new NotSupportedException();
        }

        public bool RemoveExternalEvent(string stExternalEventName)
        {
            throw new NotSupportedException();
        }

        public bool UseTaskGroups => false;

        public IList<Guid> ParentTasks => new List<Guid>();
        #endregion INgaTaskConfigObject Members
    }
}
