// Stand-in for the host platform: the embedded web browser (Chromium) integration: the browsers it launches and
// the answers it builds for their requests.
using System.Net;
using System.Text;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public interface IWebBrowserIntegration
    {
        /// <summary>A browser shown in a Windows Forms control, at the address.</summary>
        IWBIWebBrowser LaunchBrowserForWindowsForms(string stAddress, object settings);

        IWBIResourceHandler ResourceHandlerFromString(string stText, string stMimeType);

        IWBIResourceHandler ResourceHandlerFromString(string stText, Encoding encoding, bool bIncludePreamble, string stMimeType);

        IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string stMimeType);

        IWBIResourceHandler ResourceHandlerForErrorMessage(string stMessage, HttpStatusCode statusCode);
    }
}
