// Stand-in for the host platform: the status a controller reports for a module.
namespace _3S.ElreVia.DeviceObject
{
    public struct ModuleStatus
    {
    }
}
