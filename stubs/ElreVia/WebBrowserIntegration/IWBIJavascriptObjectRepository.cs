// Stand-in for the host platform: the embedded web browser (Chromium) integration: the objects a page's scripts may ask for by name.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIJavascriptObjectRepository
    {
        event EventHandler<WBIJavascriptBindingEventArgs> ResolveObject;

        void Register(string stName, object obj, bool bIsAsync);
    }
}
