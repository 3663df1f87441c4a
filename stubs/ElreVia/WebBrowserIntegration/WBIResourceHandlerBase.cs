// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the base of a handler that answers with a stream: status, type, length, headers.
using System.Collections.Generic;
using System.IO;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public abstract class WBIResourceHandlerBase : IWBIResourceHandler
    {
        public Stream Stream { get; set; }

        public bool AutoDisposeStream { get; set; }

        public int StatusCode { get; set; } = 200;

        public string MimeType { get; set; } = "text/html";

        public long ResponseLength { get; set; } = -1;

        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public abstract bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback);

        /// <summary>The MIME type of a file extension (".htm": text/html); one not known is application/octet-stream.</summary>
        public static string GetMimeType(string stExtension)
        {
            switch ((stExtension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "htm":
                case "html": return "text/html";
                case "js": return "application/javascript";
                case "json": return "application/json";
                case "css": return "text/css";
                case "png": return "image/png";
                case "svg": return "image/svg+xml";
                default: return "application/octet-stream";
            }
        }
    }
}
