// Stand-in for the host platform: an object that holds text lists of its own (each under a name of its own).
using System.Collections.Generic;

namespace _3S.ElreVia.TextList
{
    public interface ITextListObjectContainer
    {
        IEnumerable<ITextListObjectImplementation> TextListObjectImplementations { get; }
    }
}
