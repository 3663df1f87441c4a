// Stand-in for the host platform: one version of the ParameterSet interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSet2 : IParameterSet
    {
    }
}
