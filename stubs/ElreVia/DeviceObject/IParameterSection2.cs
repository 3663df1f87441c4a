// Stand-in for the host platform: one version of the ParameterSection interface: sections in sections.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSection2 : IParameterSection
    {
        IParameterSection2[] SubSections { get; }

        IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nPosition);
    }
}
