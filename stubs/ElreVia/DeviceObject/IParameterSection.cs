// Stand-in for the host platform: a named group of parameters in a parameter set.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSection
    {
        string Name { get; }

        string Description { get; }
    }
}
