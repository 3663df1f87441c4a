// Stand-in for the host platform: a provider of the diff tree of a piece of an object, below a provider of the whole object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericSnippetProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);
    }
}
