// Stand-in for the host platform: the properties an HTML5 control declares, as a tree.
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalProperties
    {
        IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries { get; }
    }
}
