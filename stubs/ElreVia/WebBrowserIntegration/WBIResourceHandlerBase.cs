// Stand-in for the host platform: the embedded web browser (Chromium) integration: an answer built from a status, a MIME type, headers and a stream.
using System;
using System.Collections.Generic;
using System.IO;

namespace _3S.ElreVia.WebBrowserIntegration
{
    public abstract class WBIResourceHandlerBase : IWBIResourceHandler
    {
        private static readonly Dictionary<string, string> s_mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".htm", "text/html" }, { ".html", "text/html" }, { ".js", "application/javascript" }, { ".css", "text/css" },
            { ".json", "application/json" }, { ".png", "image/png" }, { ".svg", "image/svg+xml" }, { ".bin", "application/octet-stream" },
        };

        public int StatusCode { get; set; }

        public string MimeType { get; set; }

        public long ResponseLength { get; set; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public Stream Stream { get; set; }

        public bool AutoDisposeStream { get; set; }

        public abstract bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback);

        /// <summary>The MIME type of a file extension (".htm" …); application/octet-stream for one not known.</summary>
        public static string GetMimeType(string stExtension)
        {
            return stExtension != null && s_mimeTypes.TryGetValue(stExtension, out string mime) ? mime : "application/octet-stream";
        }
    }
}
