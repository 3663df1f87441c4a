// Stand-in for the host platform: the embedded web browser integration in its plainest form: a browser that loads a
// page through the resource handlers its owner hands it (no network) and shows the page's text; the answers it builds
// for requests (a text, bytes, an error message with its HTTP status).
using System.Net;
using System.Text;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.WebBrowserIntegration;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2228E6A7-9ECC-4AE6-B1F0-C6953FB2827E}")]
    public class WebBrowserIntegration : IWebBrowserIntegration
    {
        public IWBIWebBrowser LaunchBrowserForWindowsForms(string stAddress, object settings)
        {
            var browser = new ChromiumWebBrowser();
            if (!string.IsNullOrEmpty(stAddress))
                browser.Load(stAddress);
            return browser;
        }

        public IWBIResourceHandler ResourceHandlerFromString(string stText, string stMimeType) => ResourceHandlerFromString(stText, Encoding.UTF8, false, stMimeType);

        public IWBIResourceHandler ResourceHandlerFromString(string stText, Encoding encoding, bool bIncludePreamble, string stMimeType)
        {
            byte[] preamble = bIncludePreamble ? encoding.GetPreamble() : new byte[0];
            byte[] text = encoding.GetBytes(stText ?? string.Empty);
            var data = new byte[preamble.Length + text.Length];
            preamble.CopyTo(data, 0);
            text.CopyTo(data, preamble.Length);
            return new BytesResourceHandler(200, stMimeType, data);
        }

        public IWBIResourceHandler ResourceHandlerFromByteArray(byte[] data, string stMimeType) => new BytesResourceHandler(200, stMimeType, data);

        public IWBIResourceHandler ResourceHandlerForErrorMessage(string stMessage, HttpStatusCode statusCode) =>
            new BytesResourceHandler((int)statusCode, "text/plain", Encoding.UTF8.GetBytes(stMessage ?? string.Empty));
    }
}
