// Stand-in for the host platform: an object of a project as the object manager hands it out.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject
    {
    }
}
