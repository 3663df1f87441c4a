// Stand-in for the host platform: what the host's own plain objects (device, application, text
// list, …) share: the object manager's view of them. They accept any parent and any child.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public abstract class PlainObject : GenericObject2, IObject
    {
        public IMetaObject MetaObject { get; set; }

        public virtual Guid Namespace => Guid.Empty;

        public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

        public bool CanRename => true;

        public string GetPositionText(long nPosition) => MetaObject?.Name;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public bool AcceptsParentObject(IObject parentObject) => true;

        public bool AcceptsChildObject(Type childObjectType) => true;

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;
    }
}
