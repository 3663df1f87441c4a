// Stand-in for the host platform: one version of the Parameter interface (name and section can change).
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter3 : IParameter
    {
        void MoveToSection(IParameterSection section);

        void SetName(IStringRef name);
    }
}
