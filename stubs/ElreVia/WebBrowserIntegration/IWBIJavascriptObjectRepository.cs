// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the objects of the program that a page reaches by name.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWBIJavascriptObjectRepository
    {
        event EventHandler<WBIJavascriptBindingEventArgs> ResolveObject;

        void Register(string stName, object objectToBind, bool bIsAsync);
    }
}
