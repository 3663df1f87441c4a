// Stand-in for the host platform: an input action factory that gives the diff nodes of its actions.
using System.Collections.Generic;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionFactoryProvidingDiffGeneric : IInputActionFactory
    {
        IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action);
    }
}
