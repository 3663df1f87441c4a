// Stand-in for the host platform: a property that a meta object carries beside its object.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectProperty
    {
    }
}
