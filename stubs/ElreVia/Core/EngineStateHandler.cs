// Stand-in for the host platform: the handler of the engine's state events.
namespace _3S.ElreVia.Core
{
    public delegate void EngineStateHandler();
}
