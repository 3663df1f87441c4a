// Stand-in for the host platform: makes the structured-text implementation of a new POU.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CC393387-A21C-4f68-A3E3-84C36951965D}")]
    public class STImplementationObjectFactory : IImplementationObjectFactory
    {
        public string Name => "Structured Text (ST)";

        public IImplementationObject Create() => new STImplementationObject();
    }
}
