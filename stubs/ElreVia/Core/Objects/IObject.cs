// Stand-in for the host platform: an object of a project; the object manager sets its meta object.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObject
    {
        IMetaObject MetaObject { get; set; }
    }
}
