// Stand-in for the host platform: one IEC variable a data element is mapped to.
namespace _3S.ElreVia.DeviceObject
{
    public interface IVariableMapping
    {
        long Id { get; }

        string Variable { get; set; }

        bool CreateVariable { get; set; }
    }
}
