// Stand-in for the host platform: a provider of diff content that accepts a block of differences at once.
using System.Collections.Generic;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProviderBlockAccept
    {
        bool CanAcceptBlock(IDiffGenericNodePair selection);

        IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection);
    }
}
