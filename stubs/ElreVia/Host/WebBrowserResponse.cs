// Stand-in for the host platform: what the embedded web browser got for a request: the status, the MIME type and the
// bytes of the answer.
using System.Text;

namespace _3S.ElreVia.Host
{
    public class WebBrowserResponse
    {
        public WebBrowserResponse(int nStatusCode, string stMimeType, byte[] body)
        {
            StatusCode = nStatusCode;
            MimeType = stMimeType;
            Body = body;
        }

        public int StatusCode { get; }

        public string MimeType { get; }

        public byte[] Body { get; }

        /// <summary>The body as text (UTF-8).</summary>
        public string Text => Encoding.UTF8.GetString(Body);
    }
}
