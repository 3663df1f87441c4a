// Stand-in for the host platform: how a data element is mapped to IEC addresses and variables.
namespace _3S.ElreVia.DeviceObject
{
    public interface IIoMapping
    {
        bool AutomaticIecAddress { get; set; }

        string IecAddress { get; set; }

        IVariableMappingCollection VariableMappings { get; }
    }
}
