// Stand-in for the host platform: the embedded web browser (Chromium) integration: the callback that completes a request answered later.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBICallback : IDisposable
    {
        void Continue();
    }
}
