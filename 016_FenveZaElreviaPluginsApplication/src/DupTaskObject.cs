/*
 * Represents a drive user program task in the project tree. Only the interval, the interval unit,
 * the list of program unit references and the AllowEmpty flag are persisted, through
 * attribute-driven serialization. Most other task settings either return fixed values or throw
 * when set. The task kind and the default name are read through CTTaskDefinition, which
 * DupTaskObjectFactory replaces with the wizard's selection after creation. CreatePOU draws ids
 * from a private generator that is also exposed as UniqueIdGenerator. GetLanguageModel folds the
 * POU names, interval and unit into a CRC for a change-detection POU, while Export and Import move
 * the task through PLCopenXML by way of a shared helper.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PLCopenXML;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Xml;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PLCopenXML;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Task object for drive user programs. Only interval, unit, the linked program units and
    /// AllowEmpty are stored; priority, event, watchdog and the parameter lists are fixed or rejected.
    /// </summary>
    [TypeGuid("{046B9F59-F700-45A4-8BA1-B916BF3C8FF4}")]
    [StorageVersion("1.0.0.1")]
    public class DupTaskObject : GenericObject2, IDupTaskObject, ICustomPLCopenXMLObject
    {
        #region Members
        /// <summary>
        /// Deep duplication gives a copied task its own list of references instead of sharing this
        /// one; the list is built in the constructor and only filled by callers through POUs.
        /// </summary>
        [DefaultSerializationAttribute("PouList")]
        [DefaultDuplicationAttribute(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        private IPouObjectList _pouList;
        /// <summary>
        /// Fixed name handed to the change-detection generator in GetLanguageModel, so every task
        /// of this type produces a POU with the same name.
        /// </summary>
        private const string ChangeDetectionPouName = "__DupTaskObjectChangeDetectPou";
        #endregion

        #region Constructors
        public DupTaskObject()
        {
            this.KindOf = KindOfTask.Event;
            // A fresh definition lets KindOf and ToString read a value before
            // DupTaskObjectFactory.ObjectCreated assigns the definition selected in the wizard.
            this.CTTaskDefinition = new CTTaskDefinition();
            // The list is obtained from the component manager by guid rather than constructed
            // directly.
            _pouList = ComponentManager.Singleton.CreateInstance<IPouObjectList>(ObjectGuids.Elrevia.PouObjectList);
            // The watchdog is an inert local stub; see WatchDog below.
            _watchdog = new WatchDog();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read by reflection from the class's TypeGuid attribute; DupTaskObjectFactory.Create
        /// passes it to the component manager to instantiate this class.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                TypeGuidAttribute attribute = Attribute.GetCustomAttribute(typeof(DupTaskObject), typeof(TypeGuidAttribute)) as TypeGuidAttribute;

                return attribute.Guid;
            }
        }

        [DefaultSerializationAttribute("CTTaskDefinition")]
        [DefaultDuplicationAttribute(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        public ICTTaskDefinition CTTaskDefinition { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Builds a reference with the given name and the next id from _idGen, marking that id as
        /// used. It does not add the reference to POUs; ObjectCreated in the factory adds it. It
        /// returns null when the component manager yields no instance.
        /// </summary>
        public IPouObject CreatePOU(string stPOUName)
        {
            IPouObject po = ComponentManager.Singleton.CreateInstance<IPouObject>(ObjectGuids.Elrevia.PouObject);
            if (po == null)
            {
                return null;
            }
            po.Name = stPOUName;
            po.Id = _idGen.GetNext(true);
            return po;
        }

        #endregion
        #region Implementation of IObject

        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                // The name comes from the attached meta object, so it is only available once
                // MetaObject has been set.
                return this.MetaObject.Name;
            }
        }

        #endregion
        #region IDupTaskObject interface
        [DefaultSerializationAttribute("Kindoftask")]
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.1")]
        public KindOfTask KindOf
        {
            get
            {
                // Without a definition, the task reports Freewheeling as its kind.
                if (CTTaskDefinition != null)
                {
                    return CTTaskDefinition.KindOfTask;
                }

                return KindOfTask.Freewheeling;
            }
            // Assigned values are discarded, because the kind is held only by
            // CTTaskDefinition.KindOfTask.
            set
            { }
        }


        public Guid EventPOUGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Reading yields null, and writing throws NotImplementedException, so callers must not
        /// assign a priority to these tasks.
        /// </summary>
        public string Priority 
        { 
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException("Task priorities are not supported on drive user programming tasks");
            }
        }

        /// <summary>
        /// Kept as text; the factory fills it from the selected definition's
        /// IntervalDefinition.Default, and both it and IntervalUnit feed the CRC in
        /// GetLanguageModel.
        /// </summary>
        [DefaultSerializationAttribute("Interval")]
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.1")]
        public string Interval { get; set; }

        [DefaultSerializationAttribute("IntervalUnit")]
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.1")]
        public string IntervalUnit { get; set;}

        private IWatchdog _watchdog;
        /// <summary>
        /// Always returns the same stub instance, whose setters ignore their values.
        /// </summary>
        public IWatchdog Watchdog
        {
            get
            {
                return _watchdog;
            }
        }

        /// <summary>
        /// Like ExternalEvent, reading yields null and writing throws.
        /// </summary>
        public string Event
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException("Event tasks are not supported on drive user programming");
            }
        }

        public string ExternalEvent
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException("External events tasks are not supported on drive user programming");
            }
        }

        public IPouObjectList POUs
        {
            get
            {
                return _pouList;
            }
        }

        /// <summary>
        /// All five parameter lists return null, so any caller iterating them must check for null.
        /// </summary>
        public IParamInstanceList CustomParameters
        {
            get
            {
                return null;
            }
        }

        public IParamInstanceList EventParameters
        {
            get
            {
                return null;
            }
        }

        public IParamInstanceList IntervalParameters
        {
            get
            {
                return null;
            }
        }

        public IParamInstanceList ExternalEventParameters
        {
            get
            {
                return null;
            }
        }

        public IParamInstanceList FreewheelingParameters
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region IObject interface
        /// <summary>
        /// Check wether the specified parent object is a drive user programming task configuration object.
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        internal static bool IsAcceptableParentObject(IObject parentObject)
        {
            // A null parent is rejected; any other parent passes only if its runtime type
            // implements IDupTaskConfigObject. AcceptsParentObject, CheckRelationships and the
            // factory all rely on this check.
            if (parentObject == null)
            {
                return false;
            }

            return typeof(IDupTaskConfigObject).IsAssignableFrom(parentObject.GetType());
        }

        /// <summary>
        /// Overriden method frium IObject <see cref="_3S.ElreVia.Core.Objects.IObject.CheckName"/>
        /// </summary>
        /// <param name="stName"></param>
        /// <returns></returns>
        public bool CheckName(string stName)
        {
            // Every name is accepted.
            return true;
        }


        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.HandleRenamed"/>
        /// </summary>
        public void HandleRenamed() 
        {
            
        }

        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.GetPositionText"/>
        /// </summary>
        /// <param name="nPosition"></param>
        /// <returns></returns>
        public string GetPositionText(long nPosition)
        {
            // No text positions or content are provided, so these return null.
            return null;
        }

        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.GetContentString"/>
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="bWord"></param>
        /// <returns></returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) 
        {
            return null;
        }
        /// <summary>
        /// Overriden method frium IObject <see cref="_3S.ElreVia.Core.Objects.IObject.AcceptsParentObject"/>
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(_3S.ElreVia.Core.Objects.IObject parentObject)
        {
            return IsAcceptableParentObject(parentObject);
        }

        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.AcceptsChildObject"/>
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType) 
        {
            // No child objects of any type are allowed below a task.
            return false;
        }

        /// <summary>
        /// Overriden method from IObject interface <see cref="_3S.ElreVia.Core.Objects.IObject.CheckRelationships"/>
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="childObjects"></param>
        /// <returns></returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns -1 for an unsuitable parent, 1 when any child objects are given and 0
            // otherwise. For example, a task configuration parent with a null or empty child array
            // gives 0.
            if (!IsAcceptableParentObject(parentObject))
            {
                return -1;
            }

            if ((childObjects != null) && (childObjects.Length != 0))
            {
                return 1;
            }

            return 0;
        }
        #endregion
        #region IMetaObjectStub interface

        /// <summary>
        /// Set from outside; Name and Export both dereference it.
        /// </summary>
        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Overriden method from IMetaObjectStub interface <see cref="_3S.ElreVia.Core.Objects.IMetaObjectStub.CanRename"/>
        /// </summary>
        public bool CanRename
        {
            get
            {
                // Renaming is refused.
                return false;
            }
        }
        #endregion

        #region IEmbeddedObjectsProvider interface
        #region IEmbeddedObjectsProvider interface

        /// <summary>
        /// Overriden method from IEmbeddedObjectsProvider interface <see cref="_3S.ElreVia.Core.Objects.IEmbeddedObjectsProvider.EmbeddedObjects"/>
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get 
            {
                return null;
            }
        }

        /// <summary>
        /// Overriden method from IEmbeddedObjectsProvider interface <see cref="_3S.ElreVia.Core.Objects.IEmbeddedObjectsProvider.UniqueIdGenerator"/>
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get 
            {
                // Exposes the same generator that CreatePOU draws ids from, so ids assigned
                // elsewhere through this property do not collide with reference ids.
                return _idGen;
            }
        }
        #endregion
        #endregion

        #region private classes
        /// <summary>
        /// Implements each IUniqueIdGenerator member explicitly by forwarding it to the identically
        /// named method of DefaultUniqueIdGenerator.
        /// </summary>
        private class LocalUniqueIdGenerator : _3S.ElreVia.Core.Objects.DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            public LocalUniqueIdGenerator()
                :base()
            {
            }

            #region IUniqueIdGenerator interface
            void IUniqueIdGenerator.Reset()
            {
                Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return StoreToString();
            }
            #endregion
        }

        /// <summary>
        /// Deep duplication gives a copied task its own generator instead of sharing this one.
        /// </summary>
        [DefaultDuplicationAttribute(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        #endregion

        #region ToString

        /// <summary>
        /// Falls back to "Task" when there is no definition or the definition has no DefaultName.
        /// </summary>
        public override string ToString()
        {
            if (CTTaskDefinition != null)
            {
                return CTTaskDefinition.DefaultName ?? "Task";
            }
            return "Task";
        }

        #endregion

        /// <summary>
        /// Builds a byte list from each POU name in list order, then the interval and then the
        /// unit, skipping null or empty values. Each char is cast to a byte, so only its low 8 bits
        /// count; "T1" adds 0x54 and 0x31. Reordering the POUs or editing any of these values
        /// changes the CRC.
        /// </summary>
        public string GetLanguageModel()
        {
            List<byte> listBytes = new List<byte>();

            foreach (IPouObject pou in POUs)
            {
                string name = pou.Name;
                for (int i = 0; i < name.Length; i++)
                {
                    char c = name[i];
                    listBytes.Add((byte)c);
                }
            }

            if (!string.IsNullOrEmpty(Interval))
            {
                string name = Interval;
                for (int i = 0; i < name.Length; i++)
                {
                    char c = name[i];
                    listBytes.Add((byte)c);
                }
            }
            if (!string.IsNullOrEmpty(IntervalUnit))
            {
                string name = IntervalUnit;
                for (int i = 0; i < name.Length; i++)
                {
                    char c = name[i];
                    listBytes.Add((byte)c);
                }
            }

            // The CRC is computed over the concatenated bytes; an empty list is still passed when
            // there are no POUs and no interval.
            uint crc = CrcHelper.CalculateCrc(listBytes);
            // The generated content depends on this task and on the CRC alone, apart from the
            // fixed POU name.
            return CoreHelper.GetSystemInstance<IElreviaHelper>().GenerateChangeDetectionPouContents(ChangeDetectionPouName, this, crc);
        }

        /// <summary>
        /// Implicit and WithinSPSTimeSlicing report false and throw when set.
        /// </summary>
        public bool Implicit
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotImplementedException("Implicit option not supported on drive user programming tasks");
            }
        }
        public bool WithinSPSTimeSlicing
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotImplementedException("Within SPS Time Slicing option not supported on drive user programming tasks");
            }
        }

        /// <summary>
        /// Unlike Interval, this property carries no serialization attribute.
        /// </summary>
        public int Core
        {
            get;
            set;
        }

        /// <summary>
        /// New tasks allow an empty POU list by default.
        /// </summary>
        [DefaultSerializationAttribute("AllowEmpty")]
        [DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
        [StorageVersion("1.0.0.1")]
        private bool _allowEmpty = true;
        public bool AllowEmpty
        {
            get
            {
                return _allowEmpty;
            }
            set
            {
                _allowEmpty = value;
            }
        }

        public Guid TaskGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// TaskGroup and ParentSynchronTask always read as empty, and their setters ignore the
        /// value.
        /// </summary>
        public string TaskGroup
        {
            get
            {
                return string.Empty;
            }
            set
            {   // do nothing
            }
        }

        public string ParentSynchronTask
        {
            get
            {
                return string.Empty;
            }
            set
            {  // do nothing
            }
        }

        public void Export(XmlWriter writer, IPLCopenXMLExportReporter reporter, out string stDataName, out Guid objectTypeGuid, out Guid objectFactoryTypeGuid)
        {
            // The data name embeds the meta object's guid, so MetaObject must be set before
            // export.
            stDataName = "CustomPLCopenXMLExportObject_" + MetaObject.ObjectGuid.ToString();
            // Both type guids are read from TypeGuid attributes and fall back to Guid.Empty if an
            // attribute is absent.
            objectTypeGuid = (Attribute.GetCustomAttribute(typeof(DupTaskObject), typeof(TypeGuidAttribute)) as TypeGuidAttribute)?.Guid ?? Guid.Empty;
            objectFactoryTypeGuid = (Attribute.GetCustomAttribute(typeof(DupTaskObjectFactory), typeof(TypeGuidAttribute)) as TypeGuidAttribute)?.Guid ?? Guid.Empty;

            // Writes the task as TaskType.DUP with its interval, unit, kind and POU references;
            // the final argument is passed as null.
            PLCopenXMLTaskObjectHelper.AppendPLCopenXMLWriter(writer, TaskType.DUP, Interval, IntervalUnit, KindOf, POUs, null);
        }

        public void Import(int nProjectHandle, Guid parentObjectGuid, System.Xml.XmlElement rootElement, IPLCopenXMLImportReporter reporter)
        {
            IMetaObject parent = ObjectMgr.GetObjectToRead(nProjectHandle, parentObjectGuid);
            // If the given parent is itself a drive user program task configuration, the import
            // adds nothing.
            if (parent != null && parent.Object is IDupTaskConfigObject)
            {
                return;
            }

            // The task data is read from the element's parent node, not from rootElement itself.
            XmlNode node = rootElement.ParentNode;
            IDeviceObject parentDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObjectGuid);
            // The new task is placed relative to the task configuration found below the parent,
            // under the device found above it.
            Guid insertBeforeGuid = ProjectHelper.FindObjectIdBelow<IDupTaskConfigObject>(parentObjectGuid);

            Guid taskGuid = PLCopenXMLTaskObjectHelper.AddTaskFromImport(node, parentDevice, insertBeforeGuid, TaskType.DUP);

            // Only a successfully added task, meaning a non-empty guid, is reported back to the
            // importer.
            if (taskGuid != Guid.Empty)
            {
                reporter.ReportAdded(nProjectHandle, taskGuid);
            }
        }

        public bool RequiresParentObject
        {
            get
            {
                return true;
            }
        }

        #region Class WatchDog

        /// <summary>
        /// Stands in for a watchdog that cannot be enabled: every getter returns false or an empty
        /// string, every setter ignores its value, and no values are exposed for serialization.
        /// </summary>
        private class WatchDog : IWatchdog
        {
            public bool Enabled
            {
                get
                {
                    return false;
                }
                set
                {
                }
            }
            public string Sensitivity
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }
            public string Time
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }
            public string TimeUnit
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }

            public void AfterDeserialize()
            {
            }

            public void BeforeSerialize()
            {
            }

            public object GetSerializableValue(string stValueName)
            {
                return null;
            }

            public string[] SerializableValueNames
            {
                get
                {
                    return new string[0];
                }
            }

            public void SetSerializableValue(string stValueName, object value)
            {
            }

            public object Clone()
            {
                // A new instance is equivalent to this one because the class holds no state.
                return new WatchDog();
            }

            public int CompareTo(object obj)
            {
                // Every comparison reports this instance as smaller, including a comparison with
                // itself.
                return -1;
            }
        }
        #endregion
    }
}
