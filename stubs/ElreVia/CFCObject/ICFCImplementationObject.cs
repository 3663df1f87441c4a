// Stand-in for the host platform: the implementation of a POU in CFC: its boxes and connections.
using System.Collections;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.CFCObject
{
    public interface ICFCImplementationObject : IImplementationObject
    {
        IList Items { get; }
    }
}
