/*
 * Wraps a standard application object that the component manager creates and forwards almost every
 * application, online, memory-settings and generic-interface member to it. The wrapped instance is
 * kept in a serialized field, and the Base* properties cast it to each interface when they are
 * read. The class adds only a few rules of its own. Renaming is refused, and a parent is accepted
 * only under a device whose program image type is DriveUserProgram. Children are limited by a
 * whitelist, a per-key blacklist and per-type counts. IsDerivative reads a path attribute from the
 * device's custom XML once and caches the result.
 */
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.InterfaceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DUTObject;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.ProjectInfoObject;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuidAttribute("{5BB4D9A3-AAA5-49bd-A76D-2BC5F3D6BC3C}")]
    [StorageVersionAttribute("1.0.0.1")]
    public class DupApplicationObject : GenericObject2, IApplicationObject4, IOnlineApplicationObject5, IMemorySettingsProvider, IGenericInterfaceExtensionProvider, ICTApplication
    {
        /// <summary>
        /// Cached result of IsDerivativeFromFile; it only means something once
        /// _isDerivativeReadFromFile is true.
        /// </summary>
        private bool _isDerivative = false;
        /// <summary>
        /// Set by IsDerivativeFromFile after its first run, so the device XML is parsed at most
        /// once per instance.
        /// </summary>
        private bool _isDerivativeReadFromFile = false;

        #region CT Application

        /// <summary>
        /// Fixed image type; AcceptsParentObject here and in the factory compare the device's
        /// reported type against this same value.
        /// </summary>
        public CTProgramImageType ApplicationType => CTProgramImageType.DriveUserProgram;

        #endregion

        #region IFrame

        public event EventHandler ApplicationBuiltOrRebuiltEvent;

        /// <summary>
        /// Internal, so only code in this assembly can raise it; the null-conditional makes a raise
        /// with no subscribers a no-op.
        /// </summary>
        internal void RaiseApplicationBuiltOrRebuiltEvent() => ApplicationBuiltOrRebuiltEvent?.Invoke(this, EventArgs.Empty);

        #endregion
        #region Backup Object
        /// <summary>
        /// The wrapped application object, stored under the serialization name
        /// BaseApplicationObject. Every forwarding member below reaches it through the Base*
        /// properties.
        /// </summary>
        [DefaultSerializationAttribute("BaseApplicationObject")]
        [StorageVersionAttribute("1.0.0.1")]
        [DefaultDuplicationAttribute(DuplicationMethod.Recreate)]
        private IApplicationObject4 _baseApplicationObject;

        #endregion

        #region Class

        /// <summary>
        /// Whitelist of child interfaces. A child must implement one of the keys, and is then
        /// refused if it also implements a type in that key's array. For example, a persistent GVL
        /// implements IGVLObject but also IPersistentGVLObject, so it is refused, while a plain GVL
        /// passes.
        /// </summary>
        private readonly Dictionary<Type, Type[]> _supportedChildObjectTypes = new Dictionary<Type, Type[]>
        {
            {typeof(IGVLObject),new []{typeof(IPersistentGVLObject)}},
            {typeof(IProjectInfoObject),new Type[0]},
            {typeof(IPOUObject),new Type[0]},
            {typeof(IDUTObject),new Type[0]},
            {typeof(ILibManObject),new Type[0]},
            {typeof(IDupTaskConfigObject),new Type[0]},
            {typeof(IFastAccessParameterListObject),new Type[0]},
            {typeof(ICustomMenuCollections),new Type[0]},
            {typeof(IInterfaceObject),new Type[0]},
            {typeof(ICTChangeDetectionObject),new Type[0]},
            {typeof(IAutoCodeFolderObject),new Type[0]}
        };

        /// <summary>
        /// Maximum child count per interface. Once one child with the same type GUID exists,
        /// another task config, fast access parameter list or custom menu collection is refused.
        /// </summary>
        private readonly Dictionary<Type, int> _restrictedCountList = new Dictionary<Type, int>
        {
            {typeof(IDupTaskConfigObject),1},
            {typeof(IFastAccessParameterListObject),1},
            {typeof(ICustomMenuCollections),1}
        };

        public DupApplicationObject()
        {
            // Created at construction, so the forwarding members can rely on a target being
            // present from the start.
            _baseApplicationObject =
                ComponentManager.Singleton.CreateInstance<IApplicationObject4>(ObjectGuids.Elrevia.ApplicationObject);
        }

        #endregion

        #region BaseProperties

        /// <summary>
        /// The Original  ApplicationObject
        /// </summary>
        private IApplicationObject4 BaseApplicationObject => _baseApplicationObject;

        /// <summary>
        /// These casts run on every read rather than being cached, so they always follow the
        /// current value of _baseApplicationObject.
        /// </summary>
        private IOnlineApplicationObject5 BaseOnlineApplicationObject => _baseApplicationObject as IOnlineApplicationObject5;

        private IMemorySettingsProvider BaseMemorySettingsProvider => _baseApplicationObject as IMemorySettingsProvider;

        private IGenericInterfaceExtensionProvider BaseGenericInterfaceExtensionProvider =>
            _baseApplicationObject as IGenericInterfaceExtensionProvider;

        #endregion


        #region IApplicationObject4

        public string ApplicationName => BaseApplicationObject.ApplicationName;
        public Guid MemorySettingsProvider
        {
            get => BaseApplicationObject.MemorySettingsProvider;
            set => BaseApplicationObject.MemorySettingsProvider = value;
        }

        public INetVarTargetSettings NetVarTargetSettings
            => BaseApplicationObject.NetVarTargetSettings;

        public INetVarLibrary InsertLibrary(string stProtocolName)
        {
            return BaseApplicationObject.InsertLibrary(stProtocolName);
        }

        #endregion

        #region IObject

        public IMetaObject MetaObject
        {
            get => BaseApplicationObject.MetaObject;
            set => BaseApplicationObject.MetaObject = value;
        }

        public Guid Namespace => BaseApplicationObject.Namespace;

        public bool CheckName(string stName)
        {
            return BaseApplicationObject.CheckName(stName);
        }

        /// <summary>
        /// Renaming is refused outright instead of being forwarded, although HandleRenamed still
        /// forwards to the wrapped object.
        /// </summary>
        public bool CanRename => false;

        public void HandleRenamed()
        {
            BaseApplicationObject.HandleRenamed();
        }

        public string GetPositionText(long nPosition)
        {
            return BaseApplicationObject.GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return BaseApplicationObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public IEmbeddedObject[] EmbeddedObjects => BaseApplicationObject.EmbeddedObjects;

        public IUniqueIdGenerator UniqueIdGenerator
            => BaseApplicationObject.UniqueIdGenerator;

        /// <summary>
        /// A null parent is accepted without further checks. Otherwise FindObjectAbove must find a
        /// device, and that device must report DriveUserProgram, before the wrapped object's own
        /// parent rule is consulted.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
                return true;

            IDeviceObject deviceObject = parentObject.FindObjectAbove<IDeviceObject>();

            if (deviceObject == null) return false;
            
            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) != CTProgramImageType.DriveUserProgram)
                return false;

            return BaseApplicationObject.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Checks if a child object with specific type can be plugged into an <see cref="IApplicationObject"/> object
        /// </summary>
        /// <param name="childObjectType">Type of the child to be checked</param>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Check the base type ElreVia logic
            if (!BaseApplicationObject.AcceptsChildObject(childObjectType))
                return false;

            // Keys are visited in dictionary order, and the first key the child type is assignable
            // to decides the result; a type matching no key falls through to false at the end.
            foreach (Type supportedType in _supportedChildObjectTypes.Keys)
            {
                // Check only the widely supported object.
                if (supportedType.IsAssignableFrom(childObjectType))
                {
                    Type[] blackList = _supportedChildObjectTypes[supportedType];

                    // Check the unsupported types
                    foreach (Type blackListChildType in blackList)
                    {
                        if (blackListChildType.IsAssignableFrom(childObjectType))
                            return false;
                    }

                    // Check the restricted type list
                    Type[] implementedInterfaces = childObjectType.GetInterfaces();
                    // GetInterfaces covers every interface the child type implements, including
                    // inherited ones, and Contains compares exactly against each restricted key.
                    foreach (KeyValuePair<Type, int> restrictedTypePair in _restrictedCountList)
                    {
                        if (implementedInterfaces.Contains(restrictedTypePair.Key))
                        {
                            int maxCount = _restrictedCountList[restrictedTypePair.Key];
                            int currentCount = 0;
                            // Counts existing children whose object type has the same type GUID as
                            // the candidate, loading each one for reading. For example, with one
                            // task config child already present, currentCount is 1, 1 >= 1 holds
                            // and a second one is refused.
                            foreach (Guid guid in MetaObject.SubObjectGuids)
                            {
                                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guid);
                                if (ProjectHelper.GetTypeGuid(childObjectType) ==
                                    ProjectHelper.GetTypeGuid(mo.Object.GetType()))
                                    currentCount++;
                            }
                            if (currentCount >= maxCount)
                                return false;
                        }
                    }
                    // Returned as soon as the first matching key passes its blacklist and count
                    // checks, so later keys are never consulted.
                    return true;
                }
            }
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return BaseApplicationObject.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region ILanguageModelProvider

        public string GetLanguageModel()
        {
            return BaseApplicationObject.GetLanguageModel();
        }

        #endregion

        #region IOnlineApplicationObject

        public Guid ApplicationGuid => BaseOnlineApplicationObject.ApplicationGuid;

        public Guid DeviceGuid => BaseOnlineApplicationObject.DeviceGuid;

        public Guid ParentApplicationGuid => BaseOnlineApplicationObject.ParentApplicationGuid;

        /// <summary>
        /// Name reads ApplicationName through the online interface rather than a separate name
        /// property.
        /// </summary>
        public string Name => BaseOnlineApplicationObject.ApplicationName;

        public IBootApplicationSettings BootApplicationSettings => BaseOnlineApplicationObject.BootApplicationSettings;

        public bool TargetSupportsBootApplicationOnDownload => BaseOnlineApplicationObject.TargetSupportsBootApplicationOnDownload;

        public bool CreateBootProjectWithParent(bool bUserCommand)
        {
            return BaseOnlineApplicationObject.CreateBootProjectWithParent(bUserCommand);
        }

        public bool OnlineChangePossible => BaseOnlineApplicationObject.OnlineChangePossible;

        #endregion

        #region IMemorySettingsProvider

        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
            BaseMemorySettingsProvider.UpdateMemorySettings(memorySettings);
        }

        #endregion

        #region IGenericInterfaceExtensionProvider


        /// <summary>
        /// Generic events and function calls pass through unchanged, so subscribers attach to the
        /// wrapped object's event handling.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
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

        #endregion

        /// <summary>
        /// Check whether the object is Derivative or not
        /// </summary>
        public bool IsDerivative
        {
            get
            {
                // Lazy: the first read parses the device XML, and later reads return the cached
                // flag.
                if (!_isDerivativeReadFromFile)
                {
                    _isDerivative = IsDerivativeFromFile();
                }

                return _isDerivative;
            }
        }
        /// <summary>
        /// Finds the device above this object, parses its DeviceInfo.Custom string as XML and takes
        /// the first ProgramPath element anywhere under the root. The object counts as derivative
        /// only when that element's Path attribute equals one of two fixed values.
        /// </summary>
        private bool IsDerivativeFromFile()
        {
            bool isDerivative = false;
            IObject dimObject = this.FindObjectAbove<IDeviceObject>();
            string xmlDocString = ((IDeviceObject)dimObject).DeviceInfo.Custom;
            XmlDocument config= new XmlDocument();
            string programPath = "";
            // LoadXml runs outside the try block, so custom text that is not well-formed XML
            // throws to whoever reads IsDerivative.
            config.LoadXml(xmlDocString);
            if (config.DocumentElement != null)
            {
                // Any exception from the XPath lookup is swallowed, which leaves programPath empty
                // and the result false.
                try
                {
                    XmlElement programPathElement = config.DocumentElement.SelectSingleNode("descendant::"
                            + "ProgramPath") as XmlElement;
                    if (programPathElement != null)
                    {
                        // GetAttribute returns an empty string when Path is absent, and that also
                        // yields false.
                        programPath = programPathElement.GetAttribute("Path");
                    }
                }
                catch
                {
                }
            }
            // Exact, case-sensitive comparison against the two values that mark the object as
            // derivative.
            if (programPath == "0x80f2" || programPath == "0x3893")
            {
                isDerivative = true;
            }
            // Set on every run, including when the result is false, so a non-derivative device is
            // not parsed again.
            _isDerivativeReadFromFile = true;
            return isDerivative;
        }
    }
}
