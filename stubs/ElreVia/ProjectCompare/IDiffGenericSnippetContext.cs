// Stand-in for the host platform: a piece of the project compare's generic diff (members as the plug-ins call them).
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericSnippetContext
    {
    }
}
