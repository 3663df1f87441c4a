// Stand-in for the host platform: one version of the ParameterSection interface: a section renamed.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSection3 : IParameterSection2
    {
        void SetName(IStringRef name);
    }
}
