/*
 * Wraps a standard application object created by the component manager and presents it as a hidden
 * application. Almost every interface member forwards to that wrapped instance, casting it to the
 * interface version the member belongs to. A few members answer locally, and these fix its
 * behavior in the project tree: it cannot be renamed, accepts no children, accepts only a coupler
 * device as parent, is not a derivative, and reports the HiddenApplication image type. The wrapped
 * object is the only state, and it is serialized and deep-duplicated along with this object.
 */
using System;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Components;
using FenveZa.ElreVia.Plugins.Common.Generic;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Hidden
{
    [TypeGuid("{E6FD3A29-3AB1-47A2-961B-0A681AB53EE8}")]
    [StorageVersion("1.6.95.2")]
    class HiddenApplicationObject : CTGenericObject2, ICTApplication, IApplicationObject4
    {

        /// <summary>
        /// Serialized under the name BaseApplicationObject and deep-duplicated, so a duplicate of
        /// this object gets its own wrapped application rather than sharing this one.
        /// </summary>
        [DefaultSerialization("BaseApplicationObject")]
        [StorageVersion("1.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IApplicationObject4 _baseApplicationObject;

        /// <summary>
        /// Creates the wrapped application through the component manager from the standard
        /// application object GUID; every forwarding member below depends on this instance.
        /// </summary>
        public HiddenApplicationObject()
        {
            _baseApplicationObject = ComponentManager.Singleton.CreateInstance<IApplicationObject4>(ObjectGuids.Elrevia.ApplicationObject);
        }

        #region Properties

        private IApplicationObject4 BaseApplicationObject => _baseApplicationObject;
        /// <summary>
        /// These views use 'as', so each is null when the wrapped object does not implement that
        /// interface, whereas the explicit casts in other members throw InvalidCastException in
        /// that case.
        /// </summary>
        private IOnlineApplicationObject5 BaseOnlineApplicationObject => _baseApplicationObject as IOnlineApplicationObject5;
        private IMemorySettingsProvider BaseMemorySettingsProvider => _baseApplicationObject as IMemorySettingsProvider;
        private IGenericInterfaceExtensionProvider BaseGenericInterfaceExtensionProvider => _baseApplicationObject as IGenericInterfaceExtensionProvider;

        #endregion Properties

        #region IApplicationObject2

        public string ApplicationName => BaseApplicationObject.ApplicationName;
        public Guid MemorySettingsProvider { get => ((IApplicationObject3)BaseApplicationObject).MemorySettingsProvider; set => ((IApplicationObject3)BaseApplicationObject).MemorySettingsProvider = value; }
        public INetVarTargetSettings NetVarTargetSettings => ((IApplicationObject2)BaseApplicationObject).NetVarTargetSettings;
        public INetVarLibrary InsertLibrary(string stProtocolName) => ((IApplicationObject2)BaseApplicationObject).InsertLibrary(stProtocolName);

        #endregion IApplicationObject2

        #region IObject

        public IMetaObject MetaObject { get => ((IObject)BaseApplicationObject).MetaObject; set => ((IObject)BaseApplicationObject).MetaObject = value; }

        public Guid Namespace => ((IObject)BaseApplicationObject).Namespace;

        public bool CheckName(string stName) => ((IObject)BaseApplicationObject).CheckName(stName);

        /// <summary>
        /// Answered locally instead of forwarded: the hidden application cannot be renamed.
        /// </summary>
        public bool CanRename => false;

        public void HandleRenamed()
        {
            ((IObject)BaseApplicationObject).HandleRenamed();
        }

        public string GetPositionText(long nPosition) => ((IObject)BaseApplicationObject).GetPositionText(nPosition);

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => ((IObject)BaseApplicationObject).GetContentString(ref nPosition, ref nLength, bWord);

        public IEmbeddedObject[] EmbeddedObjects => ((IObject)BaseApplicationObject).EmbeddedObjects;

        public IUniqueIdGenerator UniqueIdGenerator => ((IObject)BaseApplicationObject).UniqueIdGenerator;

        /// <summary>
        /// Only a device object whose meta object the helper reports as a coupler is accepted as
        /// parent; any other object, including null, gives false because the pattern match fails.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject is IDeviceObject deviceObject && DeviceTypeHelper.IsCoupler(deviceObject.MetaObject))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No child objects of any type can be added below it.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType) => false;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) => ((IObject)BaseApplicationObject).CheckRelationships(parentObject, childObjects);
        #endregion IObject
        #region ILanguageModelProvider

        public string GetLanguageModel() => ((ILanguageModelProvider)BaseApplicationObject).GetLanguageModel();

        #endregion ILanguageModelProvider
        #region IOnlineApplicationObject

        public Guid ApplicationGuid => ((IOnlineApplicationObject)BaseOnlineApplicationObject).ApplicationGuid;
        public Guid DeviceGuid => ((IOnlineApplicationObject)BaseOnlineApplicationObject).DeviceGuid;
        public Guid ParentApplicationGuid => ((IOnlineApplicationObject)BaseOnlineApplicationObject).ParentApplicationGuid;
        /// <summary>
        /// Name is read through the IOnlineApplicationObject2 view's ApplicationName rather than
        /// through a separate name member.
        /// </summary>
        public string Name => ((IOnlineApplicationObject2)BaseOnlineApplicationObject).ApplicationName;
        public IBootApplicationSettings BootApplicationSettings => BaseOnlineApplicationObject.BootApplicationSettings;
        public bool TargetSupportsBootApplicationOnDownload => BaseOnlineApplicationObject.TargetSupportsBootApplicationOnDownload;
        /// <summary>
        /// These two members cast the online view to later interface versions, so they need the
        /// wrapped object to implement IOnlineApplicationObject4 and IOnlineApplicationObject3
        /// respectively.
        /// </summary>
        public bool CreateBootProjectWithParent(bool bUserCommand) => ((IOnlineApplicationObject4)BaseOnlineApplicationObject).CreateBootProjectWithParent(bUserCommand);
        public bool OnlineChangePossible => ((IOnlineApplicationObject3)BaseOnlineApplicationObject).OnlineChangePossible;

        #endregion IOnlineApplicationObject
        #region IMemorySettingsProvider

        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
            BaseMemorySettingsProvider.UpdateMemorySettings(memorySettings);
        }

        #endregion IMemorySettingsProvider
        #region IGenericInterfaceExtensionProvider

        /// <summary>
        /// The generic event and function calls pass straight through, so event subscriptions and
        /// function handlers are held by the wrapped object, not by this class.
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

        public bool IsDerivative => false;

        /// <summary>
        /// Fixed locally: code that reads ApplicationType sees this object as a hidden application
        /// whatever the wrapped object is.
        /// </summary>
        public CTProgramImageType ApplicationType => CTProgramImageType.HiddenApplication;

        public event EventHandler ApplicationBuiltOrRebuiltEvent;
        #endregion IGenericInterfaceExtensionProvider
    }
}
