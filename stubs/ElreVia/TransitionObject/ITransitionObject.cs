// Stand-in for the host platform: a transition of a sequential function chart.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.TransitionObject
{
    public interface ITransitionObject : IObject
    {
        IImplementationObject Implementation { get; }
    }
}
