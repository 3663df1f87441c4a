// Stand-in for the host platform: a meta object (open for modification) whose object can be replaced.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject2 : IMetaObject
    {
        void ReplaceObject(IObject obj);
    }
}
