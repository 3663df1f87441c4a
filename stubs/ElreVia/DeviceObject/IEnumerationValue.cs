// Stand-in for the host platform: one named value of an enumeration.
namespace _3S.ElreVia.DeviceObject
{
    public interface IEnumerationValue
    {
        string Identifier { get; }

        string VisibleName { get; }

        string Description { get; }
    }
}
