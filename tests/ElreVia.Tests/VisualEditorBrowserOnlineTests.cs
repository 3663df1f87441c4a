/*
 * Opens a visualization in the visual editor with the overlay option on and logs the application
 * in. It checks that the editor's embedded browser loads the web visualization page, serves its
 * configuration and passes posted services on to the device in the editor's session. SercosService
 * assembles such a posted service by hand from nested tags. After logout the browser is closed and
 * removed from the view. The finally block logs out again and resets the option and the frame, so
 * later tests in the Host collection start without them.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's visual editor runs an overlay visualization in the host's embedded browser while its application is logged in.</summary>
    [Collection("Host")]
    public class VisualEditorBrowserOnlineTests
    {
        private const string Url = "http://localhost/WebVisuV3.bin";

        private sealed class NoDialog : IOnlineUIServices
        {
            public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState)
            {
                // Throws, because once logged in the editor must choose its online state without
                // asking; any dialog fails the test.
                throw new InvalidOperationException("no dialog expected");
            }
        }

        private static void Adapt(VisualEditor editor)
        {
            // SelectOnlineState must succeed; assigning the state then makes the editor adapt,
            // which opens the browser after login and closes it after logout.
            Assert.True(editor.SelectOnlineState(new NoDialog(), out OnlineState state));
            editor.OnlineState = state;
        }

        /// <summary>
        /// A tag is its 4-byte id, its 4-byte length and the data, in the machine's byte order; for
        /// example Tag(1, {5}) is 9 bytes: id 1, length 1, then 5.
        /// </summary>
        private static byte[] Tag(int nId, byte[] data) => BitConverter.GetBytes(nId).Concat(BitConverter.GetBytes(data.Length)).Concat(data).ToArray();

        /// <summary>A service as the page posts it (its 4 bytes: 2, a service), the header with session 0, the tags: an IDN
        /// of the device's Sercos master read (0) or written (1).</summary>
        private static byte[] SercosService(byte byType, byte[] value)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // The header is a uint 0, ushort 1, 16 zero bytes, then the type byte and 1, making 24
            // bytes in all.
            w.Write(0u);
            w.Write((ushort)1);
            w.Write(new byte[16]);
            w.Write(new[] { byType, (byte)1 });
            byte[] header = stream.ToArray();
            stream = new MemoryStream();
            w = new BinaryWriter(stream);
            // The value block has 15 bytes of fixed fields (4+4+2+2+2+1) before the value, and its
            // length appears both as a ushort and as a byte.
            w.Write(0u);
            w.Write(32u);
            w.Write((ushort)7);
            w.Write((ushort)value.Length);
            w.Write((ushort)0);
            w.Write((byte)value.Length);
            w.Write(value);
            // The header, tagged 1, and the value block, tagged 3, are wrapped together in tag
            // 0x81.
            byte[] content = Tag(0x81, Tag(1, header).Concat(Tag(3, stream.ToArray())).ToArray());
            stream = new MemoryStream();
            w = new BinaryWriter(stream);
            // The outer frame has 20 bytes of fixed fields (the 4-byte prefix, four ushorts and
            // two uints) with the content length last, followed by the content.
            w.Write(new byte[] { 2, 0, 0, 0 });
            w.Write((ushort)0);
            w.Write((ushort)12);
            w.Write((ushort)0x21);
            w.Write((ushort)1);
            w.Write(0u);
            w.Write((uint)content.Length);
            w.Write(content);
            return stream.ToArray();
        }

        [Fact]
        public void TheBrowserShowsThePageAndItsServicesReachTheDeviceInTheEditorsSession()
        {
            Run.Run("new-project", "BrowserVisu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("create", "99E55895-1E71-4555-96F6-717B2DD661AA", "PLC/App", "Manager");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            VisualOptionsWatcher.Singleton.UseOverlay = true;
            var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out IEditorViewFactory _);
            var editor = (VisualEditor)view.VisualEditor;
            try
            {
                Run.Run("login", "PLC/App");
                Adapt(editor);
                ChromiumWebBrowser browser = view.Controls.OfType<ChromiumWebBrowser>().Single();
                Assert.StartsWith("http://localhost/fakewebvisu.htm?ProgrammingSystemMode=true", browser.Address);
                Assert.Contains("<canvas", browser.Document.Text);
                Assert.Contains("\"StartVisu\" : \"Visu\"", browser.Request("GET", "http://localhost/fakewebvisu.cfg.json", null).Text);

                // A write of 1234 is answered with 200; the following read returns the value as
                // the last 4 bytes of the body, showing that both requests reached the same device
                // state.
                Assert.Equal(200, browser.Request("POST", Url, SercosService(1, BitConverter.GetBytes(1234))).StatusCode);
                WebBrowserResponse read = browser.Request("POST", Url, SercosService(0, new byte[0]));
                Assert.Equal(200, read.StatusCode);
                Assert.Equal(1234, BitConverter.ToInt32(read.Body, read.Body.Length - 4));

                // Too short to hold a session: refused before it reaches the device.
                Assert.Equal(400, browser.Request("POST", Url, new byte[] { 2, 0, 0, 0, 0, 0, 12, 0 }).StatusCode);

                Run.Run("logout", "PLC/App");
                Adapt(editor);
                // Logout followed by Adapt closes the browser and takes it out of the view's
                // controls.
                Assert.True(browser.IsClosed);
                Assert.Empty(view.Controls.OfType<ChromiumWebBrowser>());
            }
            finally
            {
                Run.Run("logout", "PLC/App");
                VisualOptionsWatcher.Singleton.UseOverlay = false;
                // The frame is cleared so the next test in the Host collection starts without this
                // editor's frame.
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}
