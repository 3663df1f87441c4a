// Stand-in for the host platform: a request of the embedded web browser's page: its method, address and the bytes it
// posts (one element).
using System.Collections.Generic;
using _3S.ElreVia.WebBrowserIntegration;

namespace _3S.ElreVia.Host
{
    public class WebBrowserRequest : IWBIRequest, IWBIPostData, IWBIPostDataElement
    {
        public WebBrowserRequest(string stMethod, string stUrl, byte[] postData)
        {
            Method = stMethod;
            Url = stUrl;
            Bytes = postData;
        }

        public string Method { get; }

        public string Url { get; }

        public IWBIPostData PostData => Bytes != null ? this : null;

        public IList<IWBIPostDataElement> Elements => new IWBIPostDataElement[] { this };

        public WBIPostDataElementType Type => WBIPostDataElementType.Bytes;

        public byte[] Bytes { get; }
    }
}
