// Stand-in for the host platform: a view that edits an object.
namespace _3S.ElreVia.Core.Objects
{
    public interface IEditor
    {
    }
}
