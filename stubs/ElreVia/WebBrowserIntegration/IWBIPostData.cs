// Stand-in for the host platform: the embedded web browser (Chromium) integration: the data posted with a request.
using System.Collections.Generic;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIPostData
    {
        IList<IWBIPostDataElement> Elements { get; }
    }
}
