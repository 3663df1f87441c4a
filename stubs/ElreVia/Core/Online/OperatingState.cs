// Stand-in for the host platform: the operating state of the controller.
namespace _3S.ElreVia.Core.Online
{
    public enum OperatingState
    {
    }
}
