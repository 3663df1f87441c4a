using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    internal static class ExtensionUtils
    {
        public static string ToWithHttps(this string url)
        {
            string s = url.Trim();
            if (s.StartsWith("https://"))
                return s;
            int i = s.IndexOf("://");
            if (i >= 0)
                return "https://" + s.Substring(i + 3);
            return "https://" + s;
        }

        /// <summary>
        /// Interpret the <paramref name="url"/> and sanitize it to
        /// </summary>
        /// <param name="url"></param>
        /// <param name="zaldetorBaseUrl"></param>
        /// <returns></returns>
        public static bool TryParseZaldetorUrl(this string url, out string zaldetorBaseUrl)
        {
            // A null or unparsable input returns false with zaldetorBaseUrl set to null.
            if (Uri.TryCreate(url?.ToWithHttps(), UriKind.Absolute, out var uri))
            {
                uri = uri.CheckAndFixUrl();
                zaldetorBaseUrl = uri.AbsoluteUri;
                return true;
            }

            zaldetorBaseUrl = null;
            return false;
        }

        /// <summary>
        /// Check whether <paramref name="url"/> <em>can</em> be a valid ZALDETOR url.
        /// If it cannot, throw an exception.
        /// If it can, but has unnecessary elements such as <c>user@domain</c>, <c>/path/to/somewhere</c>, returns a new url with these components removed.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Uri CheckAndFixUrl(this Uri url)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));
            if (!url.IsAbsoluteUri)
                throw new ArgumentException("Only absolute URIs are allowed", nameof(url));
            // if we have a clean url, don't "fix" it
            if (string.IsNullOrWhiteSpace(url.UserInfo) && string.IsNullOrWhiteSpace(url.Query) && string.IsNullOrWhiteSpace(url.Fragment) && url.AbsolutePath == "/" && url.IsDefaultPort && url.Scheme == "https")
                return url;
            // remove stuff we don't need
            var fixedUrl = new UriBuilder(url) {Password = "", UserName = "", Scheme = "https", Path = "", Query = "", Fragment = ""};

            // remove standard ports
            if (url.Port == 80)
            {
                if (url.Scheme == "http" || url.Scheme == "ws")
                    fixedUrl.Port = -1;
            }
            // 443 is the https default, so it is dropped whatever the original scheme was.
            if (url.Port == 443)
            {
                fixedUrl.Port = -1;
            }
            
            return fixedUrl.Uri;
        }

        public static string ToZaldetorBaseUrl(this Uri url)
        {
            return url.CheckAndFixUrl().AbsoluteUri;
        }

        /// <summary>
        /// Try to read and append the response's stream content to a string builder, ignoring any error that might ocure.
        /// </summary>
        /// <remarks>
        /// May eat a lot of memory if the served document is big, but currently this is not a big issue.
        /// </remarks>
        public static void TryAppendResponseBody(this StringBuilder sb, Exception ex)
        {
            try
            {
                if (ex is WebException wx)
                {
                    using (var sr = new StreamReader(wx.Response.GetResponseStream()))
                    {
                        string s = sr.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(s))
                            sb.AppendLine(s);
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        public static void RemoveNewLines(this StringBuilder sb)
        {
            // Each line break becomes two spaces, and "\r\n" is handled first so it does not turn
            // into four.
            sb.Replace("\r\n", "  ").Replace("\r", "  ").Replace("\n", "  ");
        }

        public static bool UrlMatchesExceptTrailingSlash(this string u1, string u2)
        {
            if (u1 == u2)
                return true;
            if (u1.StartsWithPlusSlash(u2))
                return true;
            if (u2.StartsWithPlusSlash(u1))
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool StartsWithPlusSlash(this string u1, string u2)
        {
            return u1.Length == u2.Length + 1 && u1[u2.Length] == '/' && u1.StartsWith(u2, StringComparison.Ordinal);
        }
    }
}
