// Stand-in for the host platform: an application of a device; it runs on the nearest device above it.
using System;
using System.Collections.Generic;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{639B491F-5557-464C-AF91-1471BAC9F549}")]
    public class ApplicationObject : PlainObject, IApplicationObject4, IOnlineApplicationObject5, IMemorySettingsProvider, IGenericInterfaceExtensionProvider
    {
        private Dictionary<string, GenericEventDelegate> _events = new Dictionary<string, GenericEventDelegate>();

        public string Name => MetaObject?.Name;

        public Guid DeviceGuid
        {
            get
            {
                for (Guid guid = MetaObject?.ParentObjectGuid ?? Guid.Empty; guid != Guid.Empty;)
                {
                    IMetaObjectStub parent = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType))
                        return guid;
                    guid = parent.ParentObjectGuid;
                }
                return Guid.Empty;
            }
        }

        public Guid ApplicationGuid => MetaObject?.ObjectGuid ?? Guid.Empty;

        /// <summary>The nearest application above this one, below its device and its PLC logic; Guid.Empty for none.</summary>
        public Guid ParentApplicationGuid
        {
            get
            {
                for (Guid guid = MetaObject?.ParentObjectGuid ?? Guid.Empty; guid != Guid.Empty;)
                {
                    IMetaObjectStub parent = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType) || typeof(IPlcLogicObject).IsAssignableFrom(parent.ObjectType))
                        return Guid.Empty;
                    if (typeof(IOnlineApplicationObject).IsAssignableFrom(parent.ObjectType))
                        return guid;
                    guid = parent.ParentObjectGuid;
                }
                return Guid.Empty;
            }
        }

        public string ApplicationName => MetaObject?.Name;

        /// <summary>No language model of its own under the stand-in: its objects give theirs.</summary>
        public string GetLanguageModel() => null;

        public INetVarTargetSettings NetVarTargetSettings => null;

        /// <summary>The stand-in's library manager holds no network-variable libraries.</summary>
        public INetVarLibrary InsertLibrary(string stProtocolName) => null;

        public Guid MemorySettingsProvider { get; set; }

        public bool OnlineChangePossible => true;

        public bool CreateBootProjectWithParent(bool bUserCommand) => false;

        public IBootApplicationSettings BootApplicationSettings => null;

        public bool TargetSupportsBootApplicationOnDownload => true;

        public void UpdateMemorySettings(IMemorySettings memorySettings)
        {
        }

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_events.TryGetValue(stEvent, out GenericEventDelegate callback))
                callback?.Invoke(eventData);
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            _events.TryGetValue(stEvent, out GenericEventDelegate callbacks);
            _events[stEvent] = callbacks + callback;
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_events.TryGetValue(stEvent, out GenericEventDelegate callbacks))
                _events[stEvent] = callbacks - callback;
        }

        /// <summary>The stand-in's application offers no functions by name.</summary>
        public bool IsFunctionAvailable(string stFunction) => false;

        public XmlDocument CallFunction(string stFunction, XmlDocument functionData) => throw new NotSupportedException("The application has no function " + stFunction);

        public override object Clone()
        {
            var clone = (ApplicationObject)base.Clone();
            clone._events = new Dictionary<string, GenericEventDelegate>();
            return clone;
        }
    }
}
