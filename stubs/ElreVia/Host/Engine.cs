// Stand-in for the host platform: the engine: projects, frame, commands and the message service.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CC77E9ED-0860-48C2-9C48-DA9DFA16E407}")]
    [SystemInterface("_3S.ElreVia.Core.IEngine")]
    public class Engine : IEngine10
    {
        public IFrame Frame { get; } = new Frame();

        public IResourceManager ResourceManager { get; } = new ResourceManager();

        public IOEMCustomization OEMCustomization { get; } = new OEMCustomization();
    }
}
