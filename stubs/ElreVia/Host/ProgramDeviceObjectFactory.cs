// Stand-in for the host platform: the host's device factory under the type guid the program's parts
// name for it (ObjectGuids.Elrevia.DeviceObjectFactory: the project builder of 046, 034, 051); the
// same factory as DeviceObjectFactory, whose own guid the runner's examples and tests use.
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{84D12AA5-3225-473B-9DF6-18AF40889BDF}")]
    public class ProgramDeviceObjectFactory : DeviceObjectFactory
    {
    }
}
