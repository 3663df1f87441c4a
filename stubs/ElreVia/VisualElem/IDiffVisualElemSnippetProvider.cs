// Stand-in for the host platform: a part of a visualization's compare that a plug-in adds to it (the diff tree of a
// piece of the visualization, its accepted differences and their writing come with the snippet provider).
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualElem
{
    public interface IDiffVisualElemSnippetProvider : IDiffGenericSnippetProvider
    {
    }
}
