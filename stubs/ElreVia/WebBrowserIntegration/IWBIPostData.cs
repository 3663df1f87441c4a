// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the data a request posts.
using System.Collections.Generic;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIPostData
    {
        IList<IWBIPostDataElement> Elements { get; }
    }
}
