// Stand-in for the host platform: a structure type of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderStructType
    {
        void AddComponent(string stIdentifier, string stType, IBuilderValueType value, IBuilderStringRef visibleName);
    }
}
