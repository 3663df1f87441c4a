// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the host service that makes browsers and plain answers.
using System.Net;
using System.Text;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWebBrowserIntegration
    {
        IWBIWebBrowser LaunchBrowserForWindowsForms(string stUrl, object settings);

        IWBIResourceHandler ResourceHandlerForErrorMessage(string stMessage, HttpStatusCode statusCode);

        IWBIResourceHandler ResourceHandlerFromString(string stText, Encoding encoding, bool bAutoDisposeStream, string stMimeType);

        IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string stMimeType);
    }
}
