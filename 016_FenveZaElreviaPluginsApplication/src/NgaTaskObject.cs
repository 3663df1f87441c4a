/*
 * Wraps a host task object, created through the component manager, and passes most object, task,
 * search and language-model members to it by casting the stored field to the interface each member
 * needs. Its own state is the CT task definition and the allow-empty flag; both are serialized and
 * shallow-duplicated with the object. Whether a parent is acceptable depends on whether a
 * PLCopenXML import is running. The interval getter rewrites the wrapped value when it holds a
 * microsecond unit. Export writes the task through a PLCopenXML helper, Import adds a task under
 * the task configuration and reports it, and renaming is done in text through the refactoring
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
// using FenveZa.Elrevia.Editors.ApplicationsProgramming.TaskConfiguration.Controls; (not in the repository; nothing of it is used)
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Compiler; (no type of it is in the repository; nothing of it is used)
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PLCopenXML;
// using FenveZa.ElreVia.Common.Dialogs; (not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
// using FenveZa.MachineControlStudio.Common.Services.Refactoring; (not in the repository; nothing of it is used)
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Localization; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
// using _3S.ElreVia.Online; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.PLCopenXML;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.TextDocument;
using IMetaObject = _3S.ElreVia.Core.Objects.IMetaObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Custom object based on ElreVia TaskObject.
    /// </summary>
    [TypeGuidAttribute("{E691EAAE-68EA-4A6F-BAF4-1CF457572A2F}")]
    [StorageVersion("1.0.0.1")]
    public class NgaTaskObject : GenericObject2, ILanguageModelProviderWithDependencies,
        IFindReplace, INgaTaskObject, ICTTaskObject, ITaskObject6, ISupportRefactoring, ICustomPLCopenXMLObject
    {
        /// <summary>
        /// Get or set the base task definition object
        /// </summary>
        [DefaultSerialization("BaseTaskObject"),
        DefaultDuplication(DuplicationMethod.ShallowDuplicate),
        StorageVersion("1.0.0.1")]
        object _baseTaskObject;

        /// <summary>
        /// Get or set the ct task definition object
        /// </summary>
        [DefaultSerialization("CTTaskDefinition"),
        DefaultDuplication(DuplicationMethod.ShallowDuplicate),
        StorageVersion("1.0.0.1")]
        public ICTTaskDefinition CTTaskDefinition { get; set; }

        /// <summary>
        /// If true allows (at least one) code object to be empty,
        /// in other words not to exist in the compiled code.
        /// </summary>
        [DefaultSerialization("AllowEmpty"),
        DefaultDuplication(DuplicationMethod.ShallowDuplicate),
        StorageVersion("1.0.0.1")]
        bool _allowEmpty = true;

        /// <inheritdoc />
        public static bool IsAcceptableParent(IObject parentObject)
        {
            // A null parent is rejected before any type test, so callers such as
            // CheckRelationships get false instead of an exception from GetType.
            if (parentObject == null)
            {
                return false;
            }

            // During a PLCopenXML import the parent's runtime type must implement
            // INgaTaskConfigObject; at other times it must implement ITaskConfigObject2.
            // IsAssignableFrom also accepts any type derived from or implementing the interface.
            if (APEnvironment.OperationManager.IsImportingPLCopenXML)
            {
                return typeof(INgaTaskConfigObject).IsAssignableFrom(parentObject.GetType());
            }

            return typeof(ITaskConfigObject2).IsAssignableFrom(parentObject.GetType());
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NgaTaskObject()
        {
            //Create _encapsulated object
            _baseTaskObject = ComponentManager.Singleton.CreateInstance<object>(ObjectGuids.Elrevia.TaskObject);

            // The constructor throws when creation returns null, so no instance ever holds a null
            // wrapped object that the forwarding members would dereference.
            if (_baseTaskObject == null)
            {
                throw new InvalidOperationException("Failed to create encapsulated task object");
            }
        }

        #region IObject Members

        /// <inheritdoc />
        public bool CheckName(string stName)
        {
            // Each forwarding member casts the wrapped object to an interface; if the created
            // object does not implement it, the cast throws InvalidCastException instead of
            // returning a default.
            return ((IObject)_baseTaskObject).CheckName(stName);
        }

        /// <inheritdoc />
        public void HandleRenamed()
        {
            ((IObject)_baseTaskObject).HandleRenamed();
        }

        /// <inheritdoc />
        public string GetPositionText(long nPosition)
        {
            return ((IObject)_baseTaskObject).GetPositionText(nPosition);
        }

        /// <inheritdoc />
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return ((IObject)_baseTaskObject).GetContentString(ref nPosition, ref nLength, bWord);
        }

        /// <inheritdoc />
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The wrapped object decides this answer, while CheckRelationships uses the static
            // IsAcceptableParent, so the two checks can disagree for the same parent.
            return ((IObject)_baseTaskObject).AcceptsParentObject(parentObject);
        }

        /// <inheritdoc />
        public bool AcceptsChildObject(Type childObjectType)
        {
            // No child type is ever accepted, which matches CheckRelationships returning 1 for any
            // non-empty child array.
            return false;
        }

        /// <inheritdoc />
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Result codes are -1 for an unacceptable parent, 1 when any child is supplied, and 0
            // otherwise. The parent is checked first, so a bad parent with children yields -1.
            if (!IsAcceptableParent(parentObject))
            {
                return -1;
            }

            if (childObjects != null && childObjects.Length != 0)
            {
                return 1;
            }

            return 0;
        }

        /// <inheritdoc />
        public IMetaObject MetaObject
        {
            get { return ((IObject)_baseTaskObject).MetaObject; }
            // Setting the meta object replaces it on the wrapped task; this object keeps no copy
            // of its own.
            set { ((IObject)_baseTaskObject).MetaObject = value; }
        }

        /// <inheritdoc />
        public Guid Namespace
        {
            get { return ((IObject)_baseTaskObject).Namespace; }
        }

        /// <inheritdoc />
        public bool CanRename
        {
            // Renaming is refused here, whatever the wrapped task would allow.
            get { return false; }
        }

        /// <inheritdoc />
        public IEmbeddedObject[] EmbeddedObjects
        {
            // Returns null rather than an empty array, so callers must handle null.
            get { return null; }
        }

        /// <inheritdoc />
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return ((IObject)_baseTaskObject).UniqueIdGenerator; }
        }

        /// <inheritdoc />
        public bool RequiresParentObject
        {
            // Consistent with IsAcceptableParent, which rejects a null parent.
            get { return true; }
        }

        #region IGenericObject Members
        #endregion

        #endregion

        #region ITaskObject Members

        /// <inheritdoc />
        public IPouObject CreatePOU(string stPOUName)
        {
            return ((ITaskObject)_baseTaskObject).CreatePOU(stPOUName);
        }

        /// <inheritdoc />
        public string Name
        {
            get { return ((ITaskObject)_baseTaskObject).Name; }
        }

        /// <inheritdoc />
        public KindOfTask KindOf
        {
            get { return ((ITaskObject)_baseTaskObject).KindOf; }
            set { ((ITaskObject)_baseTaskObject).KindOf = value; }
        }

        /// <inheritdoc />
        public Guid EventPOUGuid
        {
            get { return ((ITaskObject)_baseTaskObject).EventPOUGuid; }
        }

        /// <inheritdoc />
        public string Priority
        {
            get { return ((ITaskObject)_baseTaskObject).Priority; }
            set { ((ITaskObject)_baseTaskObject).Priority = value; }
        }

        /// <inheritdoc />
        string ITaskObject.Interval
        {
            get
            {
                // Reading the interval can change the wrapped object. Example: a stored "T#500us"
                // sets IntervalUnit to "µs", removes the last two characters to give "T#500", then
                // the first two to give "500", and "500" is returned. A second read finds no "us"
                // and returns "500" unchanged.
                if (!string.IsNullOrEmpty(((ITaskObject)_baseTaskObject).Interval))
                {
                    if (((ITaskObject)_baseTaskObject).Interval.Contains("µs") ||
                        ((ITaskObject)_baseTaskObject).Interval.Contains("us"))
                    {
                        ((ITaskObject)this).IntervalUnit = "µs";

                        ((ITaskObject)_baseTaskObject).Interval = ((ITaskObject)_baseTaskObject).Interval.Remove(((ITaskObject)_baseTaskObject).Interval.Length - 2, 2); // Remove 'µs' or 'us

                        ((ITaskObject)_baseTaskObject).Interval = ((ITaskObject)_baseTaskObject).Interval.Remove(0, 2); // Remove 'T#'
                    }
                }

                // A null or empty interval is returned as stored, with no unit change.
                return ((ITaskObject)_baseTaskObject).Interval;
            }
            // The setter stores the value unchanged; the unit stripping happens only on a later
            // read.
            set { ((ITaskObject)_baseTaskObject).Interval = value; }
        }

        /// <inheritdoc />
        string ITaskObject.IntervalUnit
        {
            get { return ((ITaskObject)_baseTaskObject).IntervalUnit; }
            set { ((ITaskObject)_baseTaskObject).IntervalUnit = value; }
        }

        /// <inheritdoc />
        public IWatchdog Watchdog
        {
            get { return ((ITaskObject)_baseTaskObject).Watchdog; }
        }

        /// <inheritdoc />
        public string Event
        {
            get { return ((ITaskObject)_baseTaskObject).Event; }
            set { ((ITaskObject)_baseTaskObject).Event = value; }
        }

        /// <inheritdoc />
        public string ExternalEvent
        {
            get { return ((ITaskObject)_baseTaskObject).ExternalEvent; }
            set { ((ITaskObject)_baseTaskObject).ExternalEvent = value; }
        }

        /// <inheritdoc />
        public IPouObjectList POUs
        {
            get { return ((ITaskObject)_baseTaskObject).POUs; }
        }

        /// <inheritdoc />
        public IParamInstanceList CustomParameters
        {
            get { return ((ITaskObject)_baseTaskObject).CustomParameters; }
        }

        /// <inheritdoc />
        public IParamInstanceList EventParameters
        {
            // EventParameters returns the wrapped task's event parameters.
            get { return ((ITaskObject)_baseTaskObject).EventParameters; }
        }

        /// <inheritdoc />
        public IParamInstanceList IntervalParameters
        {
            get { return ((ITaskObject)_baseTaskObject).IntervalParameters; }
        }

        /// <inheritdoc />
        public IParamInstanceList ExternalEventParameters
        {
            get { return ((ITaskObject)_baseTaskObject).ExternalEventParameters; }
        }

        /// <inheritdoc />
        public IParamInstanceList FreewheelingParameters
        {
            get { return ((ITaskObject)_baseTaskObject).FreewheelingParameters; }
        }

        #region ITaskObject2 Members

        /// <inheritdoc />
        public bool Implicit
        {
            get { return ((ITaskObject2)_baseTaskObject).Implicit; }
            set { ((ITaskObject2)_baseTaskObject).Implicit = value; }
        }

        /// <inheritdoc />
        public bool WithinSPSTimeSlicing
        {
            get { return ((ITaskObject2)_baseTaskObject).WithinSPSTimeSlicing; }
            set { ((ITaskObject2)_baseTaskObject).WithinSPSTimeSlicing = value; }
        }

        #region ITaskObject3 Members
        /// <inheritdoc />
        public int Core
        {
            get { return ((ITaskObject3)_baseTaskObject).Core; }
            set { ((ITaskObject3)_baseTaskObject).Core = value; }
        }

        #endregion ITaskObject3 Members

        /// <summary>
        /// Sets and retrieves if allows (at least one) code object to be empty,
        /// in other words not to exist in the compiled code.
        /// Default value: true
        /// </summary>
        public bool AllowEmpty
        {
            // Until a value is set, the field keeps its initial true; the value is stored with the object.
            get { return _allowEmpty; }
            // The setter changes only the local field; the wrapped task is not involved.
            set { _allowEmpty = value; }
        }

        #endregion

        #region ITaskObject4 Members
        /// <inheritdoc />
        public Guid TaskGuid
        {
            // Returns Guid.Empty for every instance, without asking the wrapped task.
            get { return Guid.Empty; }
        }

        /// <inheritdoc />
        public string TaskGroup
        {
            // TaskGroup goes through an ITaskObject5 cast, so the wrapped object must implement
            // that interface for this property to work.
            get { return ((ITaskObject5)_baseTaskObject).TaskGroup; }
            set { ((ITaskObject5)_baseTaskObject).TaskGroup = value; }
        }

        /// <inheritdoc />
        public string ParentSynchronTask
        {
            get { return ((ITaskObject4)_baseTaskObject).ParentSynchronTask; }
            set { ((ITaskObject4)_baseTaskObject).ParentSynchronTask = value; }
        }
        #endregion

        #region ILanguageModelProviderWithDependencies Members
        /// <inheritdoc />
        public Guid[] ObjectsToUpdate
        {
            get { return ((ILanguageModelProviderWithDependencies)_baseTaskObject).ObjectsToUpdate; }
        }
        #endregion

        #region IFindReplace Members
        /// <inheritdoc />
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return ((IFindReplace)_baseTaskObject).GetSearchableTextBlocks();
        }

        /// <inheritdoc />
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            ((IFindReplace)_baseTaskObject).Replace(nPosition, nLength, stReplacement);
        }
        #endregion

        #endregion

        #region ISupportRefactoring Members

        /// <inheritdoc />
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            // One provider object is passed for both text arguments of the rename. The result is
            // false when the refactoring service is unavailable or its helper is not an
            // IRefactoringHelper.
            var textProvider = new CTTaskObjectRefactoringTextProvider(this);
            var helper = APEnvironment.RefactoringServiceOrNull?.Helper as IRefactoringHelper;
            return helper?.PerformRenameInText(crossReferences, textProvider, textProvider) ?? false;
        }

        /// <inheritdoc />
        public bool Supports(Type operation)
        {
            // IsAssignableFrom also accepts subtypes of the three rename operations; every other
            // operation is reported as unsupported.
            return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
                   || typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation)
                   || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation);
        }
        #endregion

        #region IPLCopenXMLExportable Members

        /// <inheritdoc />
        public void Export(XmlWriter writer, IPLCopenXMLExportReporter reporter, out string stDataName, out Guid objectTypeGuid, out Guid objectFactoryTypeGuid)
        {
            // The interval and unit are read through this object's explicit ITaskObject
            // implementations, so the microsecond rewrite in the Interval getter applies before
            // export.
            ITaskObject2 baseTask = this;
            // The data name is built from the object guid of the forwarded MetaObject, which gives
            // each exported task its own name.
            stDataName = "CustomPLCopenXMLExportObject_" + MetaObject.ObjectGuid;
            // Both type guids come from TypeGuidAttribute. Indexing [0] throws if the attribute is
            // missing, while a failed as-cast falls back to Guid.Empty.
            objectTypeGuid = (typeof(NgaTaskObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute)?.Guid ?? Guid.Empty;
            objectFactoryTypeGuid = (typeof(NgaTaskObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute)?.Guid ?? Guid.Empty;

            if (baseTask != null)
            {
                // Writes the task as TaskType.NGA with its interval, unit, kind and POU list; the
                // last argument is passed as null.
                PLCopenXMLTaskObjectHelper.AppendPLCopenXMLWriter(writer, TaskType.NGA, baseTask.Interval, baseTask.IntervalUnit, KindOf, POUs, null);
            }
        }

        /// <inheritdoc />
        public void Import(int nProjectHandle, Guid parentObjectGuid, XmlElement rootElement, IPLCopenXMLImportReporter reporter)
        {
            // Get the objects state
            IMetaObject readingState = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, parentObjectGuid);
            // When the object being read under the parent is itself an Nga task configuration, the
            // import adds nothing and returns.
            if (readingState?.Object is INgaTaskConfigObject)
            {
                return;
            }

            // The root element's parent node is the XML source that the helper reads the task
            // configuration from.
            XmlNode taskConfigurationParent = rootElement.ParentNode;

            // Get the device above the task config
            IDeviceObject firstDeviceParent = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObjectGuid);

            // Get the task config so we can move the taskconfigguid
            var TaskConfiguration = ProjectHelper.FindObjectIdBelow<ITaskConfigObject>(parentObjectGuid);

            // Add the task to the project
            var TaskConfigurationGuid = PLCopenXMLTaskObjectHelper.AddTaskFromImport(taskConfigurationParent, firstDeviceParent, TaskConfiguration, TaskType.NGA);

            // Guid.Empty from the helper means no task was added, so nothing is reported.
            if (TaskConfigurationGuid != Guid.Empty)
            {

                // report added object.
                reporter.ReportAdded(nProjectHandle, TaskConfigurationGuid);
            }
        }
        #endregion
    }
}
