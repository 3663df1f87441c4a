// Stand-in for the host platform: the image pool search: the pools below the object's parents, nearest first, then
// (if asked) the global ones at the top of the project; a qualified ID ("Pool.Image") looks in the pool of that name only.
// Libraries hold no image pools here.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5D3E8F27-0A61-4C9B-B2E4-7F19A3C6D850}")]
    public class ImagePoolSearcher : IImagePoolSearcher2
    {
        private int _nProjectHandle;
        private Guid _objectGuid;

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bOnlyLocal)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public bool LookInGlobalImagePool { get; set; } = true;

        public bool LookInLibraries { get; set; }

        public IImagePoolObject SearchForImagePool(string stID)
        {
            if (string.IsNullOrEmpty(stID))
                return null;
            int dot = stID.LastIndexOf('.');
            string stPool = dot > 0 ? stID.Substring(0, dot) : null;
            string stImage = dot > 0 ? stID.Substring(dot + 1) : stID;
            foreach (IMetaObject pool in PoolsInSearchOrder())
                if ((stPool == null || string.Equals(pool.Name, stPool, StringComparison.OrdinalIgnoreCase))
                    && ((IImagePoolObject)pool.Object).GetImagePoolItemFromID(stImage) != null)
                    return (IImagePoolObject)pool.Object;
            return null;
        }

        public IMetaObjectStub[] GetImagePoolStubsInSearchOrder() => PoolsInSearchOrder().Cast<IMetaObjectStub>().ToArray();

        private IEnumerable<IMetaObject> PoolsInSearchOrder()
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            Guid parent = _objectGuid == Guid.Empty ? Guid.Empty : om.GetMetaObjectStub(_nProjectHandle, _objectGuid).ParentObjectGuid;
            while (true)
            {
                Guid[] children = parent == Guid.Empty
                    ? om.GetAllObjects(_nProjectHandle).Where(g => om.GetMetaObjectStub(_nProjectHandle, g).ParentObjectGuid == Guid.Empty).ToArray()
                    : om.GetMetaObjectStub(_nProjectHandle, parent).SubObjectGuids;
                if (parent != Guid.Empty || LookInGlobalImagePool)
                    foreach (Guid child in children)
                        if (typeof(IImagePoolObject).IsAssignableFrom(om.GetMetaObjectStub(_nProjectHandle, child).ObjectType))
                            yield return om.GetObjectToRead(_nProjectHandle, child);
                if (parent == Guid.Empty)
                    yield break;
                parent = om.GetMetaObjectStub(_nProjectHandle, parent).ParentObjectGuid;
            }
        }
    }
}
