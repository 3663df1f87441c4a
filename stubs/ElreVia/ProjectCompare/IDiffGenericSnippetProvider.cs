// Stand-in for the host platform: a provider of the diff tree of a piece of an object, below a provider of the whole object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericSnippetProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);

        /// <summary>Writes the accepted differences into the object (commit), or drops them.</summary>
        void Finish(IObject obj, bool commit);
    }
}
