// Stand-in for the host platform: a view with several help topics.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.OnlineHelp
{
    public interface IHasAssociatedOnlineHelpTopic2 : IHasAssociatedOnlineHelpTopic
    {
        IEnumerable<string> GetOnlineHelpUrls();
    }
}
