// Stand-in for the host platform: an action of a POU.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.ActionObject
{
    public interface IActionObject : IObject
    {
        IImplementationObject Implementation { get; }
    }
}
