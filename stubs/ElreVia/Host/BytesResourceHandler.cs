// Stand-in for the host platform: the embedded web browser's answer made of given bytes, a status and a MIME type.
using System.IO;
using _3S.ElreVia.WebBrowserIntegration;

namespace _3S.ElreVia.Host
{
    public class BytesResourceHandler : WBIResourceHandlerBase
    {
        public BytesResourceHandler(int nStatusCode, string stMimeType, byte[] data)
        {
            StatusCode = nStatusCode;
            MimeType = stMimeType;
            ResponseLength = data.Length;
            Stream = new MemoryStream(data);
        }

        /// <summary>The answer is there at once.</summary>
        public override bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback)
        {
            callback.Continue();
            return true;
        }
    }
}
