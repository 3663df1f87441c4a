// Stand-in for the host platform: the PLC logic of a device: the node below the device that holds
// its applications. It runs on the device above it and names no application of its own.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.PlcLogicObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{40B404F9-E5DC-42C6-907F-C89F4A517386}")]
    public class PlcLogicObject : PlainObject, IPlcLogicObject, IOnlineApplicationObject, ILanguageModelProvider, IHasLocalizedDisplayName
    {
        public string DeviceName => DeviceGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, DeviceGuid).Name;

        public string Name => MetaObject?.Name;

        public Guid DeviceGuid => MetaObject?.ParentObjectGuid ?? Guid.Empty;

        public Guid ApplicationGuid => MetaObject?.ObjectGuid ?? Guid.Empty;

        public Guid ParentApplicationGuid => Guid.Empty;

        /// <summary>No language model of its own: its applications give theirs.</summary>
        public string GetLanguageModel() => null;

        public string LocalizedDisplayName => "Plc Logic";
    }
}
