/*
 * Hosts a live web visualization of an online application inside the editor by pointing an
 * embedded browser at a fixed local address and answering the page's requests in-process. GET
 * requests are served from the application's web visualization files or from a generated JSON
 * config. POST requests to the binary endpoint are decoded, and service requests are forwarded to
 * the connected device with the session id patched in and the reply header rewritten in the device
 * byte order. One context object, built once per instance, carries the device, byte order, update
 * rate and flags that every handler reads. Script callbacks report errors, the client id and the
 * visualization name back to the editor, and disposal unsubscribes, closes the browser and removes
 * that client from the device.
 */
using _3S.ElreVia.WebBrowserIntegration;
using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Compiler; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
// using _3S.ElreVia.TargetSettings; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Owns the browser and its shared context for one editor session. The context constructor
    /// reads the online device, so an instance can only be built while the application has one, and
    /// disposing it releases the client on the device side.
    /// </summary>
    internal class BrowserOnlineMode : IDisposable
    {
        private readonly IWBIChromiumWebBrowser _browser;
        /// <summary>
        /// Assigned only when the page resolves the bound script object, so it stays null if that
        /// never happens; Dispose checks for null before removing the client.
        /// </summary>
        private BoundObjectProgrammingSystemAccess _accessFromJS;
        /// <summary>
        /// One context is shared by every handler installed in the constructor, so all of them see
        /// the same Closed and KeyboardUsageActive values.
        /// </summary>
        private readonly BrowserOnlineContext _context;
        private bool disposedValue;
        /// <summary>
        /// Kept so the zoom can be reapplied on every loading-state change, not only when the
        /// property is set.
        /// </summary>
        private float _zoomFactor = 1.0f;

        internal BrowserOnlineMode(CompoundVisualEditor host, Guid onlineApplicationGuid)
        {
            Debug.Assert(host != null, "host != null");

            // This has to run before the context is built, because the context constructor fetches
            // this information with GetInformation for the same guid.
            APEnvironment.WebvisuFileProvider.AssureInformationAvailable(onlineApplicationGuid);

            // The browser is created first because the context keeps a reference to it, which
            // errorOccurred uses to reload the page.
            _browser = CreateAndCheckBrowser();
            _context = new BrowserOnlineContext(host, onlineApplicationGuid, _browser);

            //hook up all handlers
            _browser.ResourceHandlerFactory = new ResourceHandlerFactory(_context);
            _browser.DisplayHandler = new DisplayHandler(_context);
            _browser.KeyboardHandler = new KeyboardHandler(_context);
            _browser.MenuHandler = new ContextMenuHandler();

            // Object resolution and loading-state handling are hooked up before Load, so they are
            // already in place for the first page load.
            _browser.JavascriptObjectRepository.ResolveObject += OnResolveJSObject;
            _browser.LoadingStateChanged += OnLoadingStateChanged;
            
            // The page address is under the local base URL, so its requests go through the
            // ResourceHandlerFactory installed above.
            _browser.Load(_context.WebvisuUrl);

            // All three option events go to OptionsRefresh, which filters by key; Dispose removes
            // these same three subscriptions.
            APEnvironment.OptionStorage.OptionCreated += OptionsRefresh;
            APEnvironment.OptionStorage.OptionDeleted += OptionsRefresh;
            APEnvironment.OptionStorage.OptionChanged += OptionsRefresh;
        }

        /// <summary>
        /// Reapplies the stored zoom each time the loading state changes, because a freshly loaded
        /// document starts without the inline zoom style.
        /// </summary>
        private void OnLoadingStateChanged(object sender, WBILoadingStateChangedEventArgs e)
        {
            UpdateZoomForBrowser();
        }

        /// <summary>
        /// This control is what the editor embeds in its window.
        /// </summary>
        internal Control Control => _browser?.Control;

        /// <summary>
        /// Setting the value pushes it to the page at once; getting returns the stored value and
        /// does not read it back from the page.
        /// </summary>
        public float ZoomFactor
        {
            get => _zoomFactor;
            set
            {
                _zoomFactor = value;
                UpdateZoomForBrowser();
            }
        }

        private void UpdateZoomForBrowser()
        {
            // Script failures are swallowed, so if the browser is not ready the zoom stays
            // unchanged until the next loading-state change reapplies it.
            try
            {
                // Formatting with en-US keeps a point as the decimal separator: 1.25 gives
                // 'document.body.style.zoom = 1.25' and not '1,25' under a comma-decimal culture.
                // The guard turns the script into a no-op while no body exists.
                var cmd = "if (document && document.body) document.body.style.zoom = " + _zoomFactor.ToString(new CultureInfo("en-US"));
                _browser.ExecuteScriptAsync(cmd);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// While hidden, the page is asked to update only every 10000 ms; when it becomes visible
        /// again, the rate derived for the application is restored, for example 200 ms if
        /// DeriveUpdateRate returned that.
        /// </summary>
        internal void OnVisibilityChanged(bool bVisible)
        {
            var iRate = bVisible ? _context.UpdateRateMs : 10000;
            try
            {
                // changeUpdateRate runs only if the page has created WebvisuInst; any error is
                // written to debug output and otherwise ignored.
                _browser.ExecuteScriptAsync(string.Format("if (window && window.WebvisuInst) window.WebvisuInst.changeUpdateRate({0});", iRate));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write("Exception during handling OnVisibilityChanged:" + "\n" + ex.ToString());
            }
        }
        /// <summary>
        /// Only the name ProgrammingSystemAccess is served. Each resolve creates a fresh instance,
        /// so _accessFromJS always holds the latest one, and that is the one whose ExternId Dispose
        /// uses.
        /// </summary>
        private void OnResolveJSObject(object sender, WBIJavascriptBindingEventArgs e)
        {
            if (e.ObjectName == "ProgrammingSystemAccess")
            {
                _accessFromJS = new BoundObjectProgrammingSystemAccess(_context);
                e.ObjectRepository.Register("ProgrammingSystemAccess", _accessFromJS, true);
            }
        }
        private void OptionsRefresh(object sender, OptionEventArgs e)
        {
            // Reacts only to the single option key compared here, copying the current
            // KeyboardUsageActive value into the context so KeyboardHandler uses it on the next
            // key event.
            if (e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}")
            {
                _context.KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
            }
        }

        /// <summary>
        /// Any exception during launch is wrapped in OverlayOnlineModeNotSupportedException, so
        /// callers have to handle only one exception type.
        /// </summary>
        private static IWBIChromiumWebBrowser CreateAndCheckBrowser()
        {
            try
            {
                // Launched with an empty address; the constructor loads the real page later, once
                // the handlers are installed.
                var browser = APEnvironment.WebBrowserIntegration.LaunchBrowserForWindowsForms(string.Empty, null);
                Debug.Assert(browser != null, "browser != null");

                var chromiumBrowser = browser as IWBIChromiumWebBrowser;
                Debug.Assert(chromiumBrowser != null, "chromiumBrowser != null");

                return chromiumBrowser;
            }
            catch (Exception e)
            {
                throw new OverlayOnlineModeNotSupportedException(e);
            }
        }

        /// <summary>
        /// The body runs only once. Closed is set before the browser is closed, so errorOccurred
        /// work still queued on the primary thread no longer logs an error or switches the editor
        /// to offline mode.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    APEnvironment.OptionStorage.OptionCreated -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionDeleted -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionChanged -= OptionsRefresh;
                    _context.Closed = true;
                    // After the browser is closed, the client on the device is removed only if the
                    // device is still connected and the page reported an extern id; uint.MaxValue
                    // means no id was reported.
                    _browser.GetBrowser().CloseBrowser();
                    if (_context.OnlineDevice.IsConnected)
                    {
                        if (_accessFromJS != null && _accessFromJS.ExternId != uint.MaxValue)
                        {
                            var helper = new VisuServiceHandler(_context.OnlineDevice);
                            helper.RemoveClient(_accessFromJS.ExternId);
                        }
                    }
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Calling this more than once is harmless, because disposedValue guards the body of
        /// Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Snapshot of what the handlers need, taken once in the constructor. Device, buffer size,
        /// session id, byte order, update rate and log flag stay fixed for the browser's lifetime;
        /// only KeyboardUsageActive and Closed change afterwards.
        /// </summary>
        private class BrowserOnlineContext
        {
            private readonly CompoundVisualEditor _hostEd;
            private readonly IOnlineDevice9 _onlineDev;
            private readonly IWBIWebBrowser _browser;
            private readonly int _commBufferSize;
            private readonly bool _motorolaByteOrder;
            private readonly int _sessionId;
            private readonly ConfigFileHelper _config;
            private readonly Guid _appGuid;
            private readonly IWebvisuFileApplicationInformation _fileAppInfo;
            private readonly int _updateRateMs;
            private readonly bool _logBelowWarning;
            private bool _keyboardUsageActive;
            private bool _closed;

            /// <summary>
            /// Every URL the page uses starts with this prefix; RelativeURL returns null for
            /// anything else.
            /// </summary>
            private const string BaseUrl = "http://localhost/";
            internal const string WebvisuHtm = "fakewebvisu.htm";
            internal const string WebvisuCfg = "fakewebvisu.cfg.json";

            internal const string BinaryMimeType = "application/octet-stream";

            internal BrowserOnlineContext(CompoundVisualEditor hostEd, Guid onlineApp, IWBIWebBrowser browser)
            {
                Debug.Assert(hostEd != null, "hostEd != null");
                Debug.Assert(browser != null, "browser != null");

                _hostEd = hostEd;
                _appGuid = onlineApp;
                _browser = browser;

                // Throws OnlineConnectionException if either the application or its device is
                // missing, so a context never exists without a device.
                var dev = GetOnlineDevice(onlineApp);

                Debug.Assert(dev.IsConnected, "dev.IsConnected");
                Debug.Assert(dev is IOnlineDevice9, "dev is IOnlineDevice9");
                // Kept as IOnlineDevice9 because the communication buffer size and the
                // asynchronous service calls used by RTSServiceResourceHandler are read through
                // this type.
                _onlineDev = (IOnlineDevice9)dev;

                _commBufferSize = _onlineDev.CommunicationBufferSize;
                _sessionId = dev.SessionId;
                // The byte order comes from the target settings of the device that owns the
                // application; it decides how the session id and the reply header fields are
                // swapped.
                _motorolaByteOrder = IsMotorolaByteorder(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlineApp);

                VisualEditor ed = hostEd.VisualEditor as VisualEditor;
                Debug.Assert(ed != null, "ed != null");

                // Computed once; both the JSON config and the visible update rate in
                // OnVisibilityChanged reuse this value.
                _updateRateMs = ed.DeriveUpdateRate(_appGuid);
                // When this compiler define is set, the page is loaded with CFG_LogLevel=TRACE and
                // console messages of every severity are forwarded to the message view.
                _logBelowWarning = Utilities.IsCompilerDefineSet("VISU_OVERLAY_EDITOR_LOGALLCATEGORIES", APEnvironment.Engine.Projects.PrimaryProject.Handle, _appGuid);

                // Created after the fields it reads are assigned: ConfigFileHelper reads HostEd,
                // AppliationGuid and UpdateRateMs from this instance.
                _config = new ConfigFileHelper(this);
                _fileAppInfo = APEnvironment.WebvisuFileProvider.GetInformation(onlineApp);
                _keyboardUsageActive = OptionHelper.KeyboardUsageActive;
                _closed = false;
            }

            internal string WebvisuUrl => string.Format("{0}{1}?ProgrammingSystemMode=true", BaseUrl, WebvisuHtm) + (_logBelowWarning ? "&CFG_LogLevel=TRACE" : "");
            internal int CommBufferSize => _commBufferSize;
            internal int SessionId => _sessionId;
            internal bool MotorolaByteOrder => _motorolaByteOrder;
            internal ConfigFileHelper ConfigFile => _config;
            internal int UpdateRateMs => _updateRateMs;
            internal bool LogBelowWarning => _logBelowWarning;
            internal IWBIWebBrowser Browser => _browser;
            internal CompoundVisualEditor HostEd => _hostEd;
            internal IOnlineDevice9 OnlineDevice => _onlineDev;
            internal Guid AppliationGuid => _appGuid;
            internal IWebvisuFileApplicationInformation FileInformation => _fileAppInfo;
            internal bool KeyboardUsageActive 
            { 
                get => _keyboardUsageActive; 
                set =>_keyboardUsageActive = value;
            }
            internal bool Closed 
            {
                get => _closed;
                set => _closed = value;
            }

            /// <summary>
            /// Resolves the object's stub, climbs to its parent device and looks up that device's
            /// target settings by identification; the byte-order flag is read from those settings.
            /// </summary>
            private static bool IsMotorolaByteorder(int projectHandle, Guid objectGuid)
            {
                var obj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                var dev = Utilities.GetParentDevice(obj);
                var info = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);

                return LocalTargetSettings.MotorolaByteOrder.GetBoolValue(info);
            }
            /// <summary>
            /// Neither lookup returns null to the caller: a missing application or a missing device
            /// throws OnlineConnectionException.
            /// </summary>
            private static IOnlineDevice GetOnlineDevice(Guid onlineApp)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(onlineApp);
                if (app == null)
                {
                    throw new OnlineConnectionException();
                }

                IOnlineDevice dev = app.OnlineDevice;
                if (dev == null)
                {
                    throw new OnlineConnectionException("Could not obtain OnlineDevice");
                }

                return dev;
            }
            internal string RelativeURL(string url)
            {
                Debug.Assert(url != null, "url != null");

                if (url.StartsWith(BaseUrl))
                {
                    var uri = new Uri(url);
                    return uri.LocalPath.Substring(1);
                }

                return null;
            }
        }
        /// <summary>
        /// Gives every request the browser makes a handler. Failures are turned into error handlers
        /// instead of exceptions, so the page always gets a response.
        /// </summary>
        private class ResourceHandlerFactory : IWBIResourceHandlerFactory
        {
            private readonly BrowserOnlineContext _context;
            internal ResourceHandlerFactory(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }
            
            /// <summary>
            /// Returns true so that the browser consults GetResourceHandler for requests.
            /// </summary>
            public bool HasHandlers => true;
            public object PostDataElementType { get; private set; }
            
            /// <summary>
            /// Any exception from the paths below ends here and is answered with 400 and the
            /// exception message. One example is a Service body shorter than 4 bytes, which makes
            /// the array size negative.
            /// </summary>
            public IWBIResourceHandler GetResourceHandler(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIRequest request)
            {
                try
                {
                    switch (request.Method)
                    {
                        case "GET":
                            return PerformGetRequest(request);
                        case "POST":
                            return PerformPostRequest(request);
                        default:
                            return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected request method: '{0}'", request.Method);
                    }
                }
                catch (Exception ex)
                {
                    return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected exception during handling request '{0}': {1}", request.Url, ex.Message);
                }
            }
            
            private IWBIResourceHandler PerformPostRequest(IWBIRequest request)
            {
                Debug.Assert(request != null, "request != null");

                // Only the endpoint WebVisuV3.bin accepts POST. The body must be exactly one
                // non-empty element of bytes; any other shape is rejected with 400 before it is
                // interpreted.
                if (_context.RelativeURL(request.Url) == "WebVisuV3.bin")
                {
                    if (request.PostData == null)
                    {
                        return ErrorHandler(HttpStatusCode.BadRequest, "Missing post data");
                    }

                    if (request.PostData.Elements.Count != 1)
                    {
                        return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected number of postdata elements: {0}", request.PostData.Elements.Count);
                    }

                    if (request.PostData.Elements[0].Type != WBIPostDataElementType.Bytes)
                    {
                        return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected type of postdata: {0}", request.PostData.Elements[0].Type);
                    }

                    if (request.PostData.Elements[0].Bytes == null)
                    {
                        return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected post data, bytes == null");
                    }

                    if (request.PostData.Elements[0].Bytes.Length == 0)
                    {
                        return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected post data, bytes == null");
                    }

                    return PerformWebvisuRequest(request.PostData.Elements[0].Bytes);
                }
                else
                {
                    return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected POST url: '{0}'", request.Url);
                }
            }
            private IWBIResourceHandler PerformWebvisuRequest(byte[] data)
            {
                Debug.Assert(data != null, "data != null");
                var interpreter = new PostDataInterpreter(this, data);
                return interpreter.PerformRequest();
            }
            private IWBIResourceHandler PerformGetRequest(IWBIRequest request)
            {
                Debug.Assert(request != null, "request != null");

                // Null here means the URL is not under the local base address.
                var relativeUrl = _context.RelativeURL(request.Url);
                if (relativeUrl == null)
                {
                    return ErrorHandler(HttpStatusCode.BadRequest, "Unexpected request url: '{0}'", request.Url);
                }

                switch (relativeUrl)
                {
                    // The main page is generated at the editor's current size, so a reload after
                    // resizing picks up the new width and height.
                    case BrowserOnlineContext.WebvisuHtm:
                        var size = _context.HostEd.VisuEditorSize;
                        var args = new WebvisuMainHtmArgs(BrowserOnlineContext.WebvisuHtm, size.Width, size.Height);
                        var file = _context.FileInformation.GetWebvisuMainHtmFile(args);
                        Debug.Assert(file != null, "file != null");
                        return new WebvisuFileResourceHandler(file);
                    case BrowserOnlineContext.WebvisuCfg:
                        // The config JSON comes from ConfigFileHelper, whose settings were fixed
                        // when the context was built.
                        return APEnvironment.WebBrowserIntegration.ResourceHandlerFromString(_context.ConfigFile.AsJson, "text/html");
                    default:
                        // Any other relative path is looked up in the application's web
                        // visualization files; a null result becomes a 404 response.
                        var htmlFile = _context.FileInformation.GetWebvisuFile(_context.RelativeURL(request.Url));
                        if (htmlFile != null)
                        {
                            return new WebvisuFileResourceHandler(htmlFile);
                        }
                        else
                        {
                            return ErrorHandler(HttpStatusCode.NotFound, "File not found: '{0}'", request.Url);
                        }
                }
            }

            /// <summary>
            /// Formats the pattern before handing it on; for example, "Unexpected request method:
            /// '{0}'" with "PUT" gives "Unexpected request method: 'PUT'".
            /// </summary>
            private IWBIResourceHandler ErrorHandler(HttpStatusCode statusCode, string pattern, params object[] args)
            {
                return APEnvironment.WebBrowserIntegration.ResourceHandlerForErrorMessage(string.Format(pattern, args), statusCode);
            }
            
            /// <summary>
            /// Asks for the main page at a fixed size, with both scaling to the display and
            /// clipping turned off.
            /// </summary>
            private class WebvisuMainHtmArgs : IWebvisuMainHtmArguments2
            {
                private readonly string _fileName;
                private readonly int _width;
                private readonly int _height;
                internal WebvisuMainHtmArgs(string fileName, int width, int height)
                {
                    Debug.Assert(fileName != null, "fileName != null");
                    _fileName = fileName;
                    _width = width;
                    _height = height;
                }

                public string FileName => _fileName;
                public int Height => _height;

                public bool ScaleToDisplay => false;

                public bool Clip => false;

                public int Width => _width;
            }

            /// <summary>
            /// Reads the first byte of the WebVisuV3.bin body as the request type and dispatches on
            /// it; only Service uses the bytes after the first four.
            /// </summary>
            private class PostDataInterpreter
            {
                private readonly byte[] _data;
                private readonly Type _type;
                private readonly ResourceHandlerFactory _factory;
                private readonly BrowserOnlineContext _context;
                internal PostDataInterpreter(ResourceHandlerFactory factory, byte[] data)
                {
                    Debug.Assert(factory != null, "factory != null");
                    Debug.Assert(data != null, "data != null");
                    Debug.Assert(data.Length > 0, "data.Length > 0");
                    
                    _factory = factory;
                    _context = _factory._context;
                    // Any byte value can be cast here; values outside 1 to 4 fall to the default
                    // case and get 400.
                    _type = (Type)data[0];
                    _data = data;
                }
                internal IWBIResourceHandler PerformRequest()
                {
                    switch (_type)
                    {
                        case Type.OpenConn:
                            // Returns the connection parameters as ASCII text.
                            return APEnvironment.WebBrowserIntegration.ResourceHandlerFromString(WriteOpenConnectionResult(), Encoding.ASCII, false, "application/octet-stream");
                        case Type.Service:
                            // Drops the first 4 bytes of the body, beginning with the type byte,
                            // and forwards the rest as the raw service request; a 40-byte body,
                            // for example, yields a 36-byte request.
                            byte[] req = new byte[_data.Length - 4];
                            Array.Copy(_data, 4, req, 0, _data.Length - 4);
                            return new RTSServiceResourceHandler(_context, req);
                        case Type.RetrieveIp:
                            // Answers with a single zero byte.
                            return APEnvironment.WebBrowserIntegration.ResourceHandlerFromByteArray(new byte[1], "application/octet-stream");
                        case Type.Dummy:
                            // Answers with the 4 bytes of this constant in the machine's byte
                            // order, as BitConverter produces them.
                            return APEnvironment.WebBrowserIntegration.ResourceHandlerFromByteArray(BitConverter.GetBytes(135661847), "application/octet-stream");
                        default:
                            return _factory.ErrorHandler(HttpStatusCode.BadRequest, "Unexpected service type: {0}", (int)_type);
                    }
                }
                /// <summary>
                /// With buffer size 50000 and MotorolaByteOrder set, this gives
                /// '|50000|1|0|false|false|'; the third field and the last two are fixed.
                /// </summary>
                private string WriteOpenConnectionResult()
                {
                    return string.Format("|{0}|{1}|0|" + "false" + "|" + "false" + "|", _context.CommBufferSize, _context.MotorolaByteOrder ? 1 : 0);
                }

                /// <summary>
                /// Min and Max share their values with OpenConn and Dummy, so they mark the range 1
                /// to 4 and add no cases of their own.
                /// </summary>
                private enum Type
                {
                    Min = 1,
                    OpenConn = 1,
                    Service = 2,
                    RetrieveIp = 3,
                    Dummy = 4,
                    Max = 4,
                }
            }
            /// <summary>
            /// Forwards one service request to the device asynchronously and builds the response
            /// from the device's reply once it arrives; the request stays pending on the callback
            /// until then.
            /// </summary>
            private class RTSServiceResourceHandler : WBIResourceHandlerBase
            {
                private readonly byte[] _requestData;
                private readonly BrowserOnlineContext _context;
                internal RTSServiceResourceHandler(BrowserOnlineContext context, byte[] requestData)
                {
                    Debug.Assert(context != null, "context != null");
                    Debug.Assert(requestData != null, "requestData != null");

                    _context = context;
                    _requestData = requestData;

                    // The patch is applied at construction, before ProcessRequestAsync sends the
                    // data.
                    AdjustDeviceSessionId();
                }
                
                /// <summary>
                /// Overwrites the request bytes starting at offset 8 with the session id of this
                /// editor's connection, swapped to the device byte order. Offset 8 of the request
                /// is offset 12 of the POST body, and a request too short to hold the id throws
                /// while indexing, which the factory answers with 400.
                /// </summary>
                private void AdjustDeviceSessionId()
                {
                    byte[] sessionIdAsBytes = BitConverter.GetBytes(new Swapper(_context.MotorolaByteOrder).Swap(_context.SessionId));
                    Debug.Assert(_requestData.Length >= 8 + sessionIdAsBytes.Length, "_requestData.Length >= 8 + sessionIdAsBytes.Length");
                    for (int ii = 0; ii < sessionIdAsBytes.Length; ++ii)
                    {
                        _requestData[8 + ii] = sessionIdAsBytes[ii];
                    }
                }
                
                /// <summary>
                /// Returns true at once so the request stays pending. The service is started on the
                /// primary thread, with the browser callback passed as the async state so that
                /// ResultCallback can complete the request.
                /// </summary>
                public override bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback)
                {
                    Utilities.InvokeInPrimaryAsync(() =>
                    {
                        try
                        {
                            _context.OnlineDevice.BeginExecuteService(new ByteBasedServiceWriter(_requestData), ResultCallback, callback);
                        }
                        catch (Exception ex)
                        {
                            ErrorResult("Execution of service failed in BeginExecuteService: ", ex, callback);
                        }
                    });
                    return true;
                }
                /// <summary>
                /// Runs when the device answers. The status, length, headers and stream are all set
                /// before Continue is called, and an exception anywhere in between is routed to
                /// ErrorResult.
                /// </summary>
                private void ResultCallback(IAsyncResult asyncResult)
                {
                    IWBICallback callback = (IWBICallback)asyncResult.AsyncState;
                    try
                    {
                        IServiceReader result = _context.OnlineDevice.EndExecuteService(asyncResult);

                        var stream = new ChunkedMemoryStream();
                        // The reply header is rebuilt at the front of the stream, and the content
                        // is written directly after it.
                        WriteHeader(stream, result.Header);

                        var content = result.GetContent();
                        var writer = new BinaryWriter(stream);
                        writer.Write(content);

                        // Rewinds the stream so the response is read from the first header byte.
                        stream.Position = 0;

                        StatusCode = 200;
                        MimeType = "application/octet-stream";
                        ResponseLength = stream.Length;
                        Headers["Content-Length"] = ResponseLength.ToString();
                        Headers["Content-Type"] = MimeType;
                        Stream = stream;
                        callback.Continue();
                        callback.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ErrorResult("Execution of service failed in EndExecuteService: ", ex, callback);
                    }
                }
                private void WriteHeader(Stream dest, IServiceHeader header)
                {
                    Debug.Assert(dest != null, "dest != null");
                    Debug.Assert(header != null, "header != null");

                    // leaveOpen is true so the stream stays usable after this writer is disposed,
                    // which lets ResultCallback append the content and rewind it.
                    using (BinaryWriter writer = new BinaryWriter(dest, Encoding.ASCII, true))
                    {
                        // Each field is swapped to the device byte order before it is written;
                        // together the six fields take 16 bytes.
                        Swapper swapper = new Swapper(_context.MotorolaByteOrder);
                        writer.Write(swapper.Swap((ushort)header.HeaderTag));
                        writer.Write(swapper.Swap((ushort)header.Length));
                        writer.Write(swapper.Swap((ushort)header.CommandGroup));
                        writer.Write(swapper.Swap((ushort)header.Command));
                        writer.Write(swapper.Swap((uint)header.DeviceSessionId));
                        writer.Write(swapper.Swap((uint)header.ContentLength));

                        // The remaining header bytes are written as zeros
                        for (int ii = 12; ii < header.Length; ii++)
                        {
                            writer.Write((byte)0);
                        }
                    }
                }
                /// <summary>
                /// The error body is the message text encoded as UTF-16, with status 400. Both
                /// failure paths call this, so the pending request is completed either way.
                /// </summary>
                private void ErrorResult(string msg, Exception ex, IWBICallback callback)
                {
                    var data = Encoding.Unicode.GetBytes(msg + ex.Message);
                    this.StatusCode = 400;
                    this.ResponseLength = data.Length;
                    this.Stream = new ChunkedMemoryStream(data);
                    callback.Continue();
                    callback.Dispose();
                }
                /// <summary>
                /// Hands the already-encoded request bytes to the device unchanged; only Size and
                /// WriteTo carry real values, and the other members report 0 or null.
                /// </summary>
                private class ByteBasedServiceWriter : IServiceWriter
                {
                    private byte[] _data;
                    internal ByteBasedServiceWriter(byte[] data)
                    {
                        Debug.Assert(data != null, "data != null");
                        _data = data;
                    }
                    
                    public int AvailableBytes => 0;

                    public int MaxContentSize => 0;

                    public IComplexNodeWriter Parent => null;

                    public int Size => _data.Length;

                    public void WriteTo(BinaryWriter writer)
                    {
                        writer.Write(_data);
                    }
                }
            }
            private class WebvisuFileResourceHandler : WBIResourceHandlerBase
            {
                private readonly IWebvisuFile _file;

                internal WebvisuFileResourceHandler(IWebvisuFile file)
                {
                    Debug.Assert(file != null, "file != null");
                    _file = file;
                }
                
                /// <summary>
                /// Returns true at once; Process completes the request later through the callback.
                /// </summary>
                public override bool ProcessRequestAsync(IWBIRequest request, IWBICallback callback)
                {
#pragma warning disable CS4014
                    Process(callback);
#pragma warning restore CS4014
                    return true;
                }

                /// <summary>
                /// Declared async void, so it runs detached from the caller. Every exception is
                /// caught inside, because one escaping an async void method could not be observed
                /// by the caller.
                /// </summary>
                private async void Process(IWBICallback callback)
                {
                    try
                    {
                        var content = _file.GetContent();
                        // GetContent is expected to return Task<Stream>. If it returns anything
                        // else, task is null and awaiting it throws, which the catch turns into a
                        // 400 response.
                        var task = content as Task<Stream>;
                        Debug.Assert(task != null, string.Format("Result of IWebvisuFile.GetContent not of expected type 'System.Threading.TasksTask<Stream>' but instead '{0}", content?.GetType().Name));
                        Stream stream = await task;
                        Stream = stream;
                        AutoDisposeStream = true;
                        StatusCode = 200;
                        // The mime type is derived from the file extension, such as '.js' or
                        // '.css'.
                        MimeType = WBIResourceHandlerBase.GetMimeType(Path.GetExtension(_file.FileName));
                    }
                    catch (Exception ex)
                    {
                        var data = Encoding.Unicode.GetBytes(ex.Message);
                        StatusCode = 400;
                        ResponseLength = data.Length;
                        Stream = new ChunkedMemoryStream(data);
                    }
                    // Continue is called on success and on failure alike, after the response
                    // fields are set.
                    callback.Continue();
                }
            }
        }
        /// <summary>
        /// Collects the page's start settings once, with each value already rendered as JSON
        /// literal text, and joins them into the document served as fakewebvisu.cfg.json.
        /// </summary>
        private class ConfigFileHelper
        {
            private Dictionary<string, string> _settings = new Dictionary<string, string>();
            internal ConfigFileHelper(BrowserOnlineContext ctx)
            {
                Debug.Assert(ctx != null, "ctx != null");

                var hostEd = ctx.HostEd;
                Debug.Assert(hostEd != null, "hostEd != null");

                // The values are read from the options when the context is created; changing these
                // options later does not update the config that is served.
                _settings["BestFit"] = Stringify(OptionHelper.BestFit);
                _settings["ScaleTypeIsotropic"] = Stringify(OptionHelper.ScaleTypeIsotropic);
                _settings["Application"] = Stringify(DeriveApplicationName(hostEd.ProjectHandle, ctx.AppliationGuid));
                _settings["StartVisu"] = Stringify(DeriveObjectName(hostEd.ProjectHandle, hostEd.ObjectGuid));
                _settings["BestFitForDialogs"] = Stringify(OptionHelper.UseScalingOptionsForDialogs);
                // HasKeyboard is always true here. It does not depend on the KeyboardUsageActive
                // option, which only affects KeyboardHandler.
                _settings["HasKeyboard"] = Stringify(true);
                _settings["ProgrammingSystemModeErrorText"] = Stringify(Strings.ErrorDuringVisualization);
                _settings["ProgrammingSystemModeWaitingText"] = Stringify(Strings.WaitingForVisuRegistration);
                _settings["UpdateRate"] = Stringify(ctx.UpdateRateMs);
                _settings["ContentSecurityPolicyIncludeTrustedOrigins"] = Stringify("http://localhost");
            }
                    
            /// <summary>
            /// Entries BestFit=true and UpdateRate=200, for example, become '{', then the
            /// tab-indented lines '"BestFit" : true' and '"UpdateRate" : 200' joined by a comma and
            /// newline, then '}'.
            /// </summary>
            internal string AsJson
            {
                get
                {
                    var result = new StringBuilder();
                    result.AppendLine("{");
                    result.Append(string.Join(",\n", _settings.Select(kvp => string.Format("\t\"{0}\" : {1}", kvp.Key, kvp.Value))));
                    result.AppendLine("}");
                    return result.ToString();
                }
            }
            /// <summary>
            /// The Stringify overloads produce JSON literal text: booleans as lowercase true or
            /// false, integers through ToString, and strings wrapped in double quotes.
            /// </summary>
            private static string Stringify(bool b)
            {
                if (b)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            private static string Stringify(string s)
            {
                return string.Format("\"{0}\"", s);
            }
            private static string Stringify(int i)
            {
                return i.ToString();
            }

            /// <summary>
            /// Starts with the meta object's name; if the object is an application object, its
            /// ApplicationName is used instead.
            /// </summary>
            private static string DeriveObjectName(int projectHandle, Guid objectGuid)
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                Debug.Assert(metaObj != null);

                string name = metaObj.Name;
                
                IApplicationObject4 app = metaObj.Object as IApplicationObject4;
                if (app != null)
                {
                    name = app.ApplicationName;
                }

                return name;
            }
            /// <summary>
            /// Finds the application that owns the object and names that application through
            /// DeriveObjectName.
            /// </summary>
            private static string DeriveApplicationName(int projectHandle, Guid objectGuid)
            {
                var app = Utilities.GetApplicationGuid(projectHandle, objectGuid);
                Debug.Assert(app != Guid.Empty, "app != Guid.Empty");

                return DeriveObjectName(projectHandle, app);
            }
        }
        /// <summary>
        /// Acts only on console messages, forwarding them to the editor's message view; the other
        /// callbacks do nothing.
        /// </summary>
        private class DisplayHandler : IWBIDisplayHandler
        {
            BrowserOnlineContext _context;
            internal DisplayHandler(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }
            
            public void OnAddressChanged(IWBIWebBrowser chromiumWebBrowser, WBIAddressChangedEventArgs addressChangedArgs)
            {
            }
            public bool OnAutoResize(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, WBISize newSize)
            {
                return false;
            }
            /// <summary>
            /// Severity tags in the message text can lower Info to Debug before mapping. For
            /// example, Info '--DEBUG--loaded' becomes Debug 'loaded' and then Severity.Text.
            /// </summary>
            public bool OnConsoleMessage(IWBIWebBrowser chromiumWebBrowser, WBIConsoleMessageEventArgs consoleMessageArgs)
            {
                WBILogSeverity sev = consoleMessageArgs.Level;
                string message = ExtractContent(consoleMessageArgs.Message, ref sev);
                var mess = MapSeverity(sev);
                
                // Without the log define, only severities that compare at or below
                // Severity.Warning in the enum's order are posted; the message is added on the
                // primary thread.
                if (_context.LogBelowWarning || mess <= Severity.Warning)
                {
                    Utilities.InvokeInPrimaryAsync(() =>
                    {
                        APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(mess, message, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
                    });
                }

                return false;
            }
            public void OnFaviconUrlChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, IList<string> urls)
            {

            }
            public void OnFullscreenModeChange(IWBIWebBrowser chromiumWebBrowser, IWBIBrowser browser, bool fullscreen)
            {

            }
            public void OnLoadingProgressChange(IWBIWebBrowser chromiumWebBrowserWrapper, IWBIBrowser browserWrapper, double progress)
            {
            }
            public void OnStatusMessage(IWBIWebBrowser chromiumWebBrowser, WBIStatusMessageEventArgs statusMessageArgs)
            {
            }
            public void OnTitleChanged(IWBIWebBrowser chromiumWebBrowser, WBITitleChangedEventArgs titleChangedArgs)
            {
            }
            public bool OnTooltipChanged(IWBIWebBrowser chromiumWebBrowser, ref string text)
            {
                return false;
            }
            
            /// <summary>
            /// Only Info messages are inspected. A known prefix is removed, and for --DEBUG-- and
            /// --TRACE-- the severity is lowered to Debug; messages of other levels or without a
            /// prefix pass through unchanged.
            /// </summary>
            private string ExtractContent(string orgContent, ref WBILogSeverity sev)
            {
                if (sev == WBILogSeverity.Info)
                {
                    if (orgContent.StartsWith("--INFO--"))
                    {
                        return orgContent.Substring("--INFO--".Length);
                    }
                    else if (orgContent.StartsWith("--DEBUG--"))
                    {
                        sev = WBILogSeverity.Debug;
                        return orgContent.Substring("--DEBUG--".Length);
                    }
                    else if (orgContent.StartsWith("--TRACE--"))
                    {
                        sev = WBILogSeverity.Debug;
                        return orgContent.Substring("--TRACE--".Length);
                    }
                }
                return orgContent;
            }
            /// <summary>
            /// Any level not listed falls back to Information.
            /// </summary>
            private static Severity MapSeverity(WBILogSeverity sev)
            {
                switch (sev)
                {
                    case WBILogSeverity.Info:
                        return Severity.Information;
                    case WBILogSeverity.Debug:
                        return Severity.Text;
                    case WBILogSeverity.Warning:
                        return Severity.Warning;
                    case WBILogSeverity.Error:
                        return Severity.Error;
                    default:
                        return Severity.Information;
                }
            }
        }
        /// <summary>
        /// Decides whether the host form sees keys before the page. When keyboard use is active,
        /// every key goes to the page; otherwise each key event is offered as a Windows message to
        /// the application's message filters and then to the control's preprocessing.
        /// </summary>
        private class KeyboardHandler : IWBIKeyboardHandler
        {
            private readonly BrowserOnlineContext _context;
            internal KeyboardHandler(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }
            
            public bool OnKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey)
            {
                return false;
            }
            public bool OnPreKeyEvent(IWBIWebBrowser browserControl, IWBIBrowser browser, WBIKeyType type, int windowsKeyCode, int nativeKeyCode, WBICefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
            {
                // On this path isKeyboardShortcut is left as it was passed in; only the paths
                // below reset it to false.
                if (_context.KeyboardUsageActive)
                {
                    return false;
                }
                
                bool handled = false;
                isKeyboardShortcut = false;
                // These five key codes are never offered to the host and stay with the page.
                if (windowsKeyCode == 9 || windowsKeyCode == 37 || windowsKeyCode == 38 || windowsKeyCode == 40 || windowsKeyCode == 39)
                {
                    return handled;
                }

                // The wrapped object must be a WinForms Control for the message to be addressed to
                // it; otherwise the key stays with the page.
                Control control = browserControl.WrappedObject as Control;
                if (control == null)
                {
                    return handled;
                }
                int msgType = 0;
                switch (type)
                {
                    case WBIKeyType.RawKeyDown:
                        if (isSystemKey)
                            msgType = 0x0104; // WM_SYSKEYDOWN
                        else
                            msgType = 0x100; // WM_KEYDOWN
                        break;
                    case WBIKeyType.KeyUp:
                        if (isSystemKey)
                            msgType = 0x0105;  // WM_SYSKEYUP
                        else
                            msgType = 0x0101; // WM_KEYUP
                        break;
                    case WBIKeyType.Char:
                        if (isSystemKey)
                            msgType = 0x0106;  // WM_SYSCHAR
                        else
                            msgType = 0x0102; // WM_CHAR
                        break;
                    default:
                        // Any other key type asserts and leaves msgType at 0.
                        Trace.Assert(false);
                        break;
                }
                PreProcessControlState state = PreProcessControlState.MessageNotNeeded;
                // Invoke runs the filtering on the control's thread and blocks until it finishes,
                // so state is read only after the delegate has set it.
                control.Invoke((Action)(() =>
                {
                    var msg = new Message()
                    {
                        HWnd = control.Handle,
                        Msg = msgType,
                        WParam = new IntPtr(windowsKeyCode),
                        LParam = new IntPtr(nativeKeyCode)
                    };
                    // Application message filters see the key first; if one of them handles it,
                    // control preprocessing is skipped.
                    if (Application.FilterMessage(ref msg))
                    {
                        state = PreProcessControlState.MessageProcessed;
                    }
                    else
                    {
                        state = control.PreProcessControlMessage(ref msg);
                    }
                }));

                // MessageNeeded marks the key as a shortcut for the browser and MessageProcessed
                // consumes it; MessageNotNeeded leaves it unhandled.
                if (state == PreProcessControlState.MessageNeeded)
                {
                    isKeyboardShortcut = true;
                }
                else if (state == PreProcessControlState.MessageProcessed)
                {
                    handled = true;
                }
                return handled;
            }
        }
        /// <summary>
        /// Suppresses the page's context menu: RunContextMenu cancels the menu callback and returns
        /// true, and the other members do nothing.
        /// </summary>
        private class ContextMenuHandler : IWBIContextMenuHandler
        {
            public void OnBeforeContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model)
            {
            }
            public bool OnContextMenuCommand(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, WBICefMenuCommand commandId, WBICefEventFlags eventFlags)
            {
                return false;
            }
            public void OnContextMenuDismissed(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame)
            {
            }
            public bool RunContextMenu(IWBIWebBrowser browserControl, IWBIBrowser browser, IWBIFrame frame, IWBIContextMenuParams parameters, IWBIMenuModel model, IWBIRunContextMenuCallback callback)
            {
                callback.Cancel();
                return true;
            }
        }
        /// <summary>
        /// Object exposed to page script under the name ProgrammingSystemAccess, whose lowercase
        /// public methods are what the script calls. Work that touches the editor is posted to the
        /// primary thread.
        /// </summary>
        private class BoundObjectProgrammingSystemAccess
        {
            private readonly BrowserOnlineContext _context;
            /// <summary>
            /// uint.MaxValue means no client id has been reported yet; in that case Dispose skips
            /// the cleanup on the device.
            /// </summary>
            private uint _extId = uint.MaxValue;
            internal BoundObjectProgrammingSystemAccess(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }
            internal uint ExternId => _extId;

            /// <summary>
            /// If the application is still online, the page is reloaded instead of reporting the
            /// error. Otherwise, unless the mode has already been disposed, the error is logged
            /// against the edited object and the editor switches to offline mode.
            /// </summary>
            public void errorOccurred(string splash, string error)
            {
                Utilities.InvokeInPrimaryAsync(() =>
                {
                    ApplicationState state = ApplicationState.NotActive;
                    Common.IsApplicationOnline(_context.AppliationGuid, ref state);
                    if (state == ApplicationState.Online)
                    {
                        //We are still online. Reload the visu.
                        _context.Browser.Reload();
                        return;
                    }

                    if (!_context.Closed)
                    {
                        APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Error, error, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
                        _context.HostEd.SwitchToWebbrowserOfflineMode();
                    }
                });
            }

            /// <summary>
            /// Script numbers arrive as double and are cast to uint, so 5.0 becomes 5; this id is
            /// the client that Dispose removes from the device.
            /// </summary>
            public void notifyValidExternId(double externId)
            {
                _extId = (UInt32)externId;
            }

            /// <summary>
            /// Passes the visualization name reported by the page to the editor on the primary
            /// thread, together with this application's guid.
            /// </summary>
            public void setVisualizationName(string visu)
            {
                Utilities.InvokeInPrimaryAsync(() =>
                {
                    var visEd = _context.HostEd.VisualEditor as VisualEditor;
                    Debug.Assert(visEd != null, "visualEd != null");

                    visEd.SetOnlineVisualizationName(visu, _context.AppliationGuid);
                });
            }
        }
    }
}
