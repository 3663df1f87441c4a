// Stand-in for the host platform: the embedded web browser's control in its plainest form: it loads a page by asking
// its resource handler factory (no network, no script engine: the scripts it is given are kept, not run) and shows
// the page's address and text; Request sends a request as the page's scripts do and gives back the answer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.WebBrowserIntegration;

namespace _3S.ElreVia.Host
{
    public class ChromiumWebBrowser : Control, IWBIChromiumWebBrowser, IWBIBrowser
    {
        public IWBIResourceHandlerFactory ResourceHandlerFactory { get; set; }

        public IWBIDisplayHandler DisplayHandler { get; set; }

        public IWBIKeyboardHandler KeyboardHandler { get; set; }

        public IWBIContextMenuHandler MenuHandler { get; set; }

        public IWBIJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public object WrappedObject => this;

        Control IWBIChromiumWebBrowser.Control => this;

        public event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>The address loaded last.</summary>
        public string Address { get; private set; }

        /// <summary>The answer to the page loaded last.</summary>
        public WebBrowserResponse Document { get; private set; }

        /// <summary>The scripts the owner ran in the page, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public bool IsClosed { get; private set; }

        public void Load(string url)
        {
            Address = url;
            LoadingStateChanged?.Invoke(this, new WBILoadingStateChangedEventArgs(true));
            Document = Request("GET", url, null);
            Invalidate();
            LoadingStateChanged?.Invoke(this, new WBILoadingStateChangedEventArgs(false));
        }

        public void Reload() => Load(Address);

        public void ExecuteScriptAsync(string script) => Scripts.Add(script);

        public IWBIBrowser GetBrowser() => this;

        public void CloseBrowser() => IsClosed = true;

        /// <summary>
        /// A request of the page (method GET or POST, its address, the bytes it posts or null), answered by the handler
        /// the resource handler factory gives for it; the answer may come later (the messages run while it is awaited,
        /// at most 10 seconds).
        /// </summary>
        public WebBrowserResponse Request(string stMethod, string stUrl, byte[] postData)
        {
            var request = new WebBrowserRequest(stMethod, stUrl, postData);
            var handler = ResourceHandlerFactory?.GetResourceHandler(this, this, null, request) as WBIResourceHandlerBase;
            if (handler == null)
                return new WebBrowserResponse(404, "text/plain", new byte[0]);
            var callback = new Callback();
            if (handler.ProcessRequestAsync(request, callback))
            {
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!callback.Continued && DateTime.Now < end)
                    Application.DoEvents();
            }
            var body = new MemoryStream();
            if (handler.Stream != null)
            {
                handler.Stream.CopyTo(body);
                if (handler.AutoDisposeStream)
                    handler.Stream.Dispose();
            }
            return new WebBrowserResponse(handler.StatusCode, handler.MimeType, body.ToArray());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.White);
            string text = (Address ?? string.Empty) + Environment.NewLine + Environment.NewLine + (Document?.Text ?? string.Empty);
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, Color.Black, TextFormatFlags.WordBreak);
        }

        /// <summary>Tells the browser that the answer is there.</summary>
        private sealed class Callback : IWBICallback
        {
            public bool Continued { get; private set; }

            public void Continue() => Continued = true;

            public void Dispose()
            {
            }
        }
    }
}
