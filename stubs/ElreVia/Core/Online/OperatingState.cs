// Stand-in for the host platform: the operating state of the controller.
namespace _3S.ElreVia.Core.Online
{
    [System.Flags]
    public enum OperatingState
    {
        none = 0,
        program_loaded = 1,
        download = 2,
    }
}
