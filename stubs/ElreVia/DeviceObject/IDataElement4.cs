// Stand-in for the host platform: a data element whose shown name and description can be set.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDataElement4 : IDataElement2
    {
        void SetName(IStringRef name);

        void SetDescription(IStringRef description);
    }
}
