// Stand-in for the host platform: an object the host stores and duplicates field by field (GenericObject2).
namespace _3S.ElreVia.Core.Objects
{
    public interface IGenericObject
    {
    }
}
