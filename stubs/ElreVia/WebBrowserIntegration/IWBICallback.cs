// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): answers a request once its response is ready.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBICallback : IDisposable
    {
        void Continue();
    }
}
