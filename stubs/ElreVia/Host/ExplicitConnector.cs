// Stand-in for the host platform: a connector that a device's description marks explicit
// (Explicit="true"): it stands in the project tree as an object of its own below its device, named
// after the last part of its interface; the devices plugged into it go below it.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8B2D4E61-0F73-4A95-BC18-5E9A7D3C2F40}")]
    public class ExplicitConnector : DeviceConnector, IExplicitConnector
    {
        public ExplicitConnector()
        {
        }

        public ExplicitConnector(int nModuleType, ConnectorRole role, int nConnectorId, string stInterface, int nSlots)
            : base(nModuleType, role, nConnectorId, stInterface, nSlots)
        {
        }

        /// <summary>A device of the connector's interface goes below it.</summary>
        public string[] GetPossibleInterfacesForInsert(int nInsertPosition) => new[] { Interface };

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace => Guid.Empty;

        public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

        public bool CanRename => false;

        public string GetPositionText(long nPosition) => MetaObject?.Name;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IDeviceObject;

        public bool AcceptsChildObject(Type childObjectType) => typeof(IDeviceObject).IsAssignableFrom(childObjectType);

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;
    }
}
