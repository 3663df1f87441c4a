// Stand-in for the host platform: finds the image pools an object sees and the pool that holds an image.
using System;

namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolSearcher2
    {
        void Initialize(int nProjectHandle, Guid objectGuid, bool bOnlyLocal);

        bool LookInGlobalImagePool { get; set; }

        bool LookInLibraries { get; set; }

        /// <summary>The pool that holds the image of the ID ("Image", or "Pool.Image"), or null.</summary>
        IImagePoolObject SearchForImagePool(string stID);

        /// <summary>The image pools the object sees, nearest first.</summary>
        Core.Objects.IMetaObjectStub[] GetImagePoolStubsInSearchOrder();
    }
}
