// Stand-in for the host platform: a text of the description, in one language.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderStringRef
    {
    }
}
