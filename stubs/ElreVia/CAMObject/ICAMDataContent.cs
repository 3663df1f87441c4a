// Stand-in for the host platform: a copy of the whole content of a cam, as kept for undo.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMDataContent
    {
    }
}
