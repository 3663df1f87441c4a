/*
 * Wraps a standard application object, created through the component manager, and forwards almost
 * every member to it, casting the one stored instance to whichever narrower interface each member
 * needs. On top of that it adds its own placement rules. The parent must be an NgaPlcLogicObject
 * below a device, and that logic object may hold only one such application. Children are checked
 * against a fixed table and against a second table gated by the device's extended features. The
 * online-change check adds a test for POUs awaiting removal that still sit in the performance
 * cache, and renaming is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DUTObject;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.InterfaceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.SymbolConfigObject;
using _3S.ElreVia.TaskConfig;
using _3S.ElreVia.TextList;
using _3S.ElreVia.TraceObject;
using _3S.ElreVia.VisualObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.Elrevia.Plugins.CustomMenus;
// using FenveZa.Customisation.CTCustomisation.Interfaces; (a library not in the repository; nothing of it is used)
using FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// The type GUID declared here is what NgaPlcLogicObject.IsAcceptableChildType compares
    /// against, so changing it changes which child that logic object accepts.
    /// </summary>
    [TypeGuid("{E36835F1-4285-4F11-A114-03E4ACD8CA6A}")]
    [StorageVersion("1.0.0.1")]
    public class NgaApplicationObject : GenericObject2, IApplicationObject4, ILanguageModelProvider, IOnlineApplicationObject5, IMemorySettingsProvider, IGenericInterfaceExtensionProvider, ICTApplication
    {
        /// <summary>
        /// Memory area in which the performance cache is located
        /// </summary>
        private const int PerformanceCacheMemoryArea = 4;

        /// <summary>
        /// Single delegate target for the forwarding members; it is stored under the name
        /// "BaseApplicationObject" and copied deeply when the object is duplicated, so both copies
        /// get their own base instance.
        /// </summary>
        [DefaultSerialization("BaseApplicationObject")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly IApplicationObject4 _baseApplicationObject;

        #region Child Types

        /// <summary>
        /// Child types that are always supported, each with the types that are excluded from it
        /// </summary>
        private static readonly Dictionary<Type, Type[]> SupportedChildObjectTypes = new Dictionary<Type, Type[]>
        {
            { typeof(IGVLObject), new Type[0] },
            { typeof(IProjectInfoObject), new Type[0] },
            { typeof(IPOUObject), new Type[0] },
            { typeof(IDUTObject), new Type[0] },
            { typeof(ILibManObject), new Type[0] },
            { typeof(IInterfaceObject), new Type[0] },
            { typeof(ITaskConfigObject), new[] { typeof(INgaTaskConfigObject) } },
            { typeof(ICustomMenuCollections), new Type[0] },
            { typeof(ICTChangeDetectionObject), new Type[0] },
            { typeof(IPerformanceCacheManager), new Type[0] },
            { typeof(IAutoCodeFolderObject), new Type[0] }
        };

        /// <summary>
        /// Child types that are supported only when the device has the matching extended feature
        /// </summary>
        private static readonly Dictionary<Type, Type[]> ExtendedChildTypes = new Dictionary<Type, Type[]>
        {
            { typeof(IVisualObject), new Type[0] },
            { typeof(IVisualManagerObject), new Type[0] },
            { typeof(ITraceObject), new Type[0] },
            { typeof(IImagePoolObject), new Type[0] },
            { typeof(ISymbolConfigObject), new Type[0] },
            { typeof(ITextListObject), new Type[0] }
        };

        #endregion // Child Types

        #region Constructors

        public NgaApplicationObject()
        {
            // Every forwarding member below reads this field, so the wrapper cannot work if the
            // component manager cannot create the standard application object for this GUID.
            _baseApplicationObject = ComponentManager.Singleton.CreateInstance<IApplicationObject4>(ObjectGuids.Elrevia.ApplicationObject);
        }

        #endregion Constructors

        #region Private Members

        private static IObjectFactory StandardApplicationObjectFactory
        {
            // Looks the factory up again on every read; nothing is cached.
            get { return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.ApplicationObjectFactory); }
        }

        private IApplicationObject4 BaseApplicationObject
        {
            get { return _baseApplicationObject; }
        }

        private IOnlineApplicationObject5 BaseOnlineApplicationObject
        {
            // The "as" casts in this and the next two accessors return null when the base object
            // lacks that interface, so every member that calls through them relies on the base
            // implementing it.
            get { return _baseApplicationObject as IOnlineApplicationObject5; }
        }

        private IMemorySettingsProvider BaseMemorySettingsProvider
        {
            get { return _baseApplicationObject as IMemorySettingsProvider; }
        }

        private IGenericInterfaceExtensionProvider BaseGenericInterfaceExtensionProvider
        {
            get { return _baseApplicationObject as IGenericInterfaceExtensionProvider; }
        }

        #endregion // Private Members

        #region ICTApplication

        public bool IsDerivative
        {
            // Fixed answer: this application is never reported as derived from another.
            get { return false; }
        }

        public CTProgramImageType ApplicationType
        {
            // Fixed image type; NgaPlcLogicObject.IsAcceptableParent checks the device for this
            // same value.
            get { return CTProgramImageType.NextGenApplicationsModule; }
        }

        public event EventHandler ApplicationBuiltOrRebuiltEvent;

        internal void RaiseApplicationBuiltOrRebuiltEvent()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            var handler = ApplicationBuiltOrRebuiltEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion // ICTApplication

        #region IApplicationObject

        public string ApplicationName
        {
            get { return BaseApplicationObject.ApplicationName; }
        }

        public Guid MemorySettingsProvider
        {
            get { return ((IApplicationObject3)BaseApplicationObject).MemorySettingsProvider; }
            set { ((IApplicationObject3)BaseApplicationObject).MemorySettingsProvider = value; }
        }

        public INetVarTargetSettings NetVarTargetSettings
        {
            get { return ((IApplicationObject2)BaseApplicationObject).NetVarTargetSettings; }
        }

        public INetVarLibrary InsertLibrary(string stProtocolName)
        {
            return ((IApplicationObject2)BaseApplicationObject).InsertLibrary(stProtocolName);
        }

        #endregion // IApplicationObject

        #region IObject

        #region Basic Properties

        public IMetaObject MetaObject
        {
            get { return ((IObject)BaseApplicationObject).MetaObject; }
            set { ((IObject)BaseApplicationObject).MetaObject = value; }
        }

        public Guid Namespace
        {
            get { return ((IObject)BaseApplicationObject).Namespace; }
        }

        #endregion // Basic Properties

        #region Naming

        public bool CheckName(string stName)
        {
            return ((IObject)BaseApplicationObject).CheckName(stName);
        }

        /// <summary>
        /// The application may not be renamed.
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        public void HandleRenamed()
        {
            ((IObject)BaseApplicationObject).HandleRenamed();
        }

        #endregion // Naming

        #region View support

        public string GetPositionText(long nPosition)
        {
            return ((IObject)BaseApplicationObject).GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return ((IObject)BaseApplicationObject).GetContentString(ref nPosition, ref nLength, bWord);
        }

        #endregion // View support

        #region IEmbeddedObjects

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return ((IObject)BaseApplicationObject).EmbeddedObjects; }
        }

        #endregion // IEmbeddedObjects

        #region Id generation

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return ((IObject)BaseApplicationObject).UniqueIdGenerator; }
        }

        #endregion // Id generation

        #region Relationships

        /// <summary>
        /// The application must sit directly below an NgaPlcLogicObject inside a device,
        /// and only one application is allowed per logic object.
        /// </summary>
        public static bool IsAcceptableParent(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            // A parent outside any device tree is refused before its type is even checked.
            var deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);
            if (deviceObject == null)
            {
                return false;
            }

            // Types are compared by their TypeGuid attribute, not by CLR type identity.
            if (ProjectHelper.GetTypeGuid(parentObject) != ProjectHelper.GetTypeGuid(typeof(NgaPlcLogicObject)))
            {
                return false;
            }

            // Scans every object in the device's project, so the cost grows with project size; one
            // existing NgaApplicationObject under the same parent GUID is enough to refuse.
            int projectHandle = ((IObject)deviceObject).MetaObject.ProjectHandle;
            foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                if (metaObject != null &&
                    metaObject.ParentObjectGuid == parentObject.MetaObject.ObjectGuid &&
                    metaObject.Object is NgaApplicationObject)
                {
                    return false;
                }
            }

            return true;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsAcceptableParent(parentObject);
        }

        public bool IsAcceptableChildType(Type childObjectType)
        {
            // The first table key the child type is assignable to decides the answer; later keys
            // and the extended table are not tried.
            foreach (Type supportedType in SupportedChildObjectTypes.Keys)
            {
                // The && evaluates SupportsManualCacheManager only for the cache-manager key. When
                // that returns false, the key is skipped, the type matches nothing in either
                // table, and the method returns false.
                if (supportedType.IsAssignableFrom(typeof(IPerformanceCacheManager)) && !SupportsManualCacheManager())
                {
                    continue;
                }

                if (supportedType.IsAssignableFrom(childObjectType))
                {
                    // A child that matches a key is still refused if it is assignable to one of
                    // that key's excluded types. For example, a type implementing both
                    // ITaskConfigObject and INgaTaskConfigObject is rejected.
                    return !SupportedChildObjectTypes[supportedType].Any(excludedType => excludedType.IsAssignableFrom(childObjectType));
                }
            }

            foreach (Type extendedType in ExtendedChildTypes.Keys)
            {
                if (extendedType.IsAssignableFrom(childObjectType))
                {
                    // Extended types are allowed only when the device's features enable them; a
                    // match here also ends the search.
                    return ParentSupportsExtendedChildType(extendedType, childObjectType);
                }
            }

            return false;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            // The base object and this class must both accept the type; either can veto it.
            if (!((IObject)BaseApplicationObject).AcceptsChildObject(childObjectType))
            {
                return false;
            }

            return IsAcceptableChildType(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return ((IObject)BaseApplicationObject).CheckRelationships(parentObject, childObjects);
        }

        /// <summary>
        /// Yields true for a device without extended features, the flag's value otherwise, and
        /// false when no device lies above the application.
        /// </summary>
        private bool SupportsManualCacheManager()
        {
            var deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(((IObject)BaseApplicationObject).MetaObject);
            if (deviceObject == null)
            {
                return false;
            }

            CTDeviceExtendedFeatures features = DeviceHelper.DeviceInterpreter.GetCTDeviceExtendedFeatures(deviceObject.DeviceInfo);
            return !features.HasExtendedFeatures || features.SupportsManualCacheAllocation;
        }

        /// <summary>
        /// Maps each extended type to one device flag: visual and visual manager to visualization,
        /// trace to trace, and image pool, text list and symbol config to development features. A
        /// device without extended features gets none of them.
        /// </summary>
        private bool ParentSupportsExtendedChildType(Type supportedChildObjectType, Type childTypeObj)
        {
            var deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(((IObject)BaseApplicationObject).MetaObject);
            if (deviceObject == null)
            {
                return false;
            }

            CTDeviceExtendedFeatures features = DeviceHelper.DeviceInterpreter.GetCTDeviceExtendedFeatures(deviceObject.DeviceInfo);
            if (!features.HasExtendedFeatures)
            {
                return false;
            }

            // A type matching none of the branches leaves this false, so it is refused.
            bool isSupported = false;
            if (supportedChildObjectType.IsAssignableFrom(typeof(IVisualObject)) ||
                supportedChildObjectType.IsAssignableFrom(typeof(IVisualManagerObject)))
            {
                isSupported = features.SupportsVisualization;
            }
            else if (supportedChildObjectType.IsAssignableFrom(typeof(ITraceObject)))
            {
                isSupported = features.SupportsTrace;
            }
            else if (supportedChildObjectType.IsAssignableFrom(typeof(IImagePoolObject)) ||
                     supportedChildObjectType.IsAssignableFrom(typeof(ITextListObject)) ||
                     supportedChildObjectType.IsAssignableFrom(typeof(ISymbolConfigObject)))
            {
                isSupported = features.SupportsDevelopmentFeatures;
            }

            if (!isSupported)
            {
                return false;
            }

            // Applies the same exclusion rule as IsAcceptableChildType; the extended table's
            // exclusion lists are all empty, so an enabled feature is enough.
            return !ExtendedChildTypes[supportedChildObjectType].Any(excludedType => excludedType.IsAssignableFrom(childTypeObj));
        }

        #endregion // Relationships

        #endregion // IObject

        #region IOnlineApplicationObject

        #region ILanguageModelProvider

        public string GetLanguageModel()
        {
            return ((ILanguageModelProvider)BaseApplicationObject).GetLanguageModel();
        }

        #endregion // ILanguageModelProvider

        public Guid ApplicationGuid
        {
            get { return ((IOnlineApplicationObject)BaseOnlineApplicationObject).ApplicationGuid; }
        }

        public Guid DeviceGuid
        {
            get { return ((IOnlineApplicationObject)BaseOnlineApplicationObject).DeviceGuid; }
        }

        public Guid ParentApplicationGuid
        {
            get { return ((IOnlineApplicationObject)BaseOnlineApplicationObject).ParentApplicationGuid; }
        }

        /// <summary>
        /// Reads the name through the online interface, whereas ApplicationName reads it through
        /// IApplicationObject4; both reach the same base instance.
        /// </summary>
        public string Name
        {
            get { return ((IOnlineApplicationObject2)BaseOnlineApplicationObject).ApplicationName; }
        }

        public IBootApplicationSettings BootApplicationSettings
        {
            get { return BaseOnlineApplicationObject.BootApplicationSettings; }
        }

        public bool TargetSupportsBootApplicationOnDownload
        {
            get { return BaseOnlineApplicationObject.TargetSupportsBootApplicationOnDownload; }
        }

        public bool CreateBootProjectWithParent(bool bUserCommand)
        {
            return ((IOnlineApplicationObject4)BaseOnlineApplicationObject).CreateBootProjectWithParent(bUserCommand);
        }

        /// <summary>
        /// Computed fresh on each read, so reading it can trigger code generation (see
        /// GetOnlineChangePossible).
        /// </summary>
        public bool OnlineChangePossible
        {
            get { return GetOnlineChangePossible(); }
        }

        /// <summary>
        /// An online change is not possible when a POU marked for removal still lives in the performance cache.
        /// </summary>
        private bool GetOnlineChangePossible()
        {
            // The base object's verdict comes first; the cache test below can only turn a yes into
            // a no.
            if (!((IOnlineApplicationObject3)BaseOnlineApplicationObject).OnlineChangePossible)
            {
                return false;
            }

            bool upToDateState;
            // GenerateCode runs only when the language model is out of date, and it receives the
            // state reported by IsUpToDate. If generation fails, no online change is offered.
            if (!SystemInstances.LanguageModelMgr.IsUpToDate(ApplicationGuid, out upToDateState) &&
                !SystemInstances.LanguageModelMgr.GenerateCode(ApplicationGuid, upToDateState, true))
            {
                return false;
            }

            var deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(ApplicationGuid);
            // A device without automatic cache allocation and with no cache manager below it
            // places nothing in the performance cache, so no further test is needed.
            if (!DeviceHelper.SupportsAutoCacheAllocation(deviceObject) &&
                ProjectHelper.FindObjectBelow<IPerformanceCacheManager>((IObject)deviceObject) == null)
            {
                return true;
            }

            // With no compile context, or one not offering ICompileContext10, there is no POU list
            // to inspect, and the answer stays yes.
            var compileContext = SystemInstances.LanguageModelMgrOrNull?.GetCompileContext(ApplicationGuid) as ICompileContext10;
            if (compileContext == null)
            {
                return true;
            }

            foreach (ICompiledPOU4 compiledPou in compileContext.GetAllCompiledPOUsEx())
            {
                // The name is lowercased before the suffix test, so "Motor_ToRemove" matches as
                // well as "motor_toremove".
                if (!((ICompiledPOU)compiledPou).Name.ToLower().EndsWith("_toremove"))
                {
                    continue;
                }

                // Each null-conditional step yields null when code, location or area is missing,
                // and such a POU is skipped. For example, area 4 (the performance cache) returns
                // false, while area 2 moves on to the next POU.
                ushort? area = ((ICompiledPOU)compiledPou).CompiledCode?.Location?.Area;
                if (area.HasValue && area.Value == PerformanceCacheMemoryArea)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion IOnlineApplicationObject

        #region IMemorySettingsProvider

        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
            // Memory settings are handled wholly by the base object through the cast accessor.
            BaseMemorySettingsProvider.UpdateMemorySettings(memorySettings);
        }

        #endregion // IMemorySettingsProvider

        #region IGenericInterfaceExtensionProvider

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // These five extension members pass names, XML payloads and callbacks through to the
            // base object without change.
            BaseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            BaseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            BaseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            return BaseGenericInterfaceExtensionProvider.IsFunctionAvailable(stFunction);
        }

        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            return BaseGenericInterfaceExtensionProvider.CallFunction(stFunction, functionData);
        }

        #endregion // IGenericInterfaceExtensionProvider
    }
}
