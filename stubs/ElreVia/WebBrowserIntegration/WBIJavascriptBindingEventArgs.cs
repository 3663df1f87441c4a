// Stand-in for the host platform: the embedded web browser (Chromium) integration: a page's script asks for an object by name.
using System;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public class WBIJavascriptBindingEventArgs : EventArgs
    {
        public WBIJavascriptBindingEventArgs(IWBIJavascriptObjectRepository objectRepository, string stObjectName)
        {
            ObjectRepository = objectRepository;
            ObjectName = stObjectName;
        }

        public IWBIJavascriptObjectRepository ObjectRepository { get; }

        public string ObjectName { get; }
    }
}
