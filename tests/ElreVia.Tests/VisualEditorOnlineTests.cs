/*
 * Drives a full host session through HostRunner verbs (project, controller, application,
 * visualization, login, logout) and checks that the open VisualEditor follows the application's
 * online state, passes user input to the device's visualization client and decodes paint streams.
 * Every state change goes through Adapt, which asks the editor for the new state with a dialog
 * that throws if it is consulted. Renderer and Member reach the editor's private online renderer
 * by reflection. Each test logs out and clears the engine frame in finally, so the next test in
 * the Host collection starts with no open editor and no logged-in application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using _3S.ElreVia.OnlineUI;
using _3S.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's visual editor follows the application's login through the host's online state calls.</summary>
    [Collection("Host")]
    public class VisualEditorOnlineTests
    {
        /// <summary>The host's online dialog: an application's own visualization never asks it.</summary>
        private sealed class NoDialog : IOnlineUIServices
        {
            /// <summary>
            /// Any call fails the test, which shows that the editor resolves the state of its own
            /// application without asking the dialog.
            /// </summary>
            public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState)
            {
                throw new InvalidOperationException("no dialog expected");
            }
        }

        private static void Adapt(VisualEditor editor)
        {
            // SelectOnlineState must succeed and produce the state, and only assigning that state
            // back to OnlineState switches the editor. Both steps are needed after every login or
            // logout.
            Assert.True(editor.SelectOnlineState(new NoDialog(), out OnlineState state));
            editor.OnlineState = state;
        }

        /// <summary>The editor's online renderer (its own field) and a member of it.</summary>
        private static object Renderer(VisualEditor editor) =>
            typeof(VisualEditor).GetField("_onlineRenderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);

        /// <summary>
        /// A property with the given name takes precedence over a method. For a method, args become
        /// its parameters. Rethrowing the inner exception lets Assert.Throws see the renderer's own
        /// exception type, such as the InvalidDataException expected further down.
        /// </summary>
        private static object Member(object renderer, string name, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo property = renderer.GetType().GetProperty(name, flags);
            try
            {
                return property != null ? property.GetValue(renderer) : renderer.GetType().GetMethod(name, flags).Invoke(renderer, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// The editor is opened while the application is still offline and is adapted only after
        /// login, so it reaches the online state through Adapt alone.
        /// </summary>
        private static VisualEditor OpenOnline(string stName)
        {
            Run.Run("new-project", stName);
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", stName);
            // OpenEditor must return a CompoundVisualEditor. The tests inspect its inner
            // VisualEditor, and the factory output is discarded.
            var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/" + stName, out IEditorViewFactory _);
            var editor = (VisualEditor)view.VisualEditor;
            Run.Run("login", "PLC/App");
            Adapt(editor);
            return editor;
        }

        private static void Close(VisualEditor editor)
        {
            // Logs out only if the editor is still online, so a test that already logged out does
            // not log out twice. Dropping the frame leaves no editor view behind for later tests.
            if (editor.IsOnline())
            {
                Run.Run("logout", "PLC/App");
                Adapt(editor);
            }
            SystemInstances.Engine.Frame = null;
        }

        [Fact]
        public void TheEditorsEventsReachTheDeviceOnEachMonitoringTickAndItsClientGoesAtLogout()
        {
            VisualEditor editor = OpenOnline("RoundTrip");
            try
            {
                var device = (OnlineDevice)SystemInstances.OnlineMgr.GetApplication(Run.Find("PLC/App").ObjectGuid).OnlineDevice;
                // Login must have registered exactly one visualization client on the device, and
                // Assert.Single returns that client.
                VisuClient client = Assert.Single(device.VisuClients.Values);
                Run.Run("mouse", "VisualEditor", "50", "40", "click");
                // The 600 wait gives the monitoring cycle time to run, which is when the asserts
                // below expect the queued input to have reached the client.
                Run.Run("wait", "600");
                // The click (down 2, up 4, at the point) and the monitoring ticks were taken; none is left.
                Assert.Contains(client.Events, e => e.Tag == 2 && e.Param1 == 50 && e.Param2 == 40);
                Assert.Contains(client.Events, e => e.Tag == 4);
                Assert.Contains(client.Events, e => e.Tag == EventDescription.Monitoring.dwTag);
                // An empty PendingEvents list means the renderer delivered everything it had
                // queued.
                Assert.Empty((IEnumerable)Member(Renderer(editor), "PendingEvents"));
                Run.Run("logout", "PLC/App");
                Adapt(editor);
                // Logout must remove the client from the device.
                Assert.Empty(device.VisuClients);
            }
            finally
            {
                Close(editor);
            }
        }

        /// <summary>A paint stream as the renderer reads it: per command its class's type guid, its length, its data (Intel byte order).</summary>
        private static byte[] Command(string stTypeGuid, params byte[][] fields)
        {
            // Example: the clip command below carries four shorts, so data has 8 bytes and the
            // command has 16 guid bytes, plus 4 length bytes, plus 8 data bytes, for 28 bytes.
            byte[] data = fields.SelectMany(f => f).ToArray();
            return new Guid(stTypeGuid).ToByteArray().Concat(BitConverter.GetBytes((uint)data.Length)).Concat(data).ToArray();
        }

        [Fact]
        public void TheRendererDrawsTheCommandsOfTheControllersPaintStreamAndRefusesOneCutShort()
        {
            VisualEditor editor = OpenOnline("PaintStream");
            try
            {
                object renderer = Renderer(editor);
                byte[] clip = Command("1D504091-9CDF-41CD-AB95-84AE8F924AB6", BitConverter.GetBytes((short)10), BitConverter.GetBytes((short)20), BitConverter.GetBytes((short)30), BitConverter.GetBytes((short)40));
                // The data is 4 + 4 + 2 + 2 + 5 = 17 bytes, so the command has 37 bytes. The 5
                // matches the length of the name that follows. The asserts read 16 back as the
                // font size and expect the colour Color.FromArgb(255, 0, 0, 255).
                byte[] font = Command("C358B13D-FB23-4DF7-8BAF-BCECF5F6F343", BitConverter.GetBytes(0xFF0000FFu), BitConverter.GetBytes(2u), BitConverter.GetBytes((ushort)16), BitConverter.GetBytes((ushort)5), System.Text.Encoding.Default.GetBytes("Arial"));
                // Both commands arrive in one stream and must come back in stream order as
                // ClipRectCommand, then SetFontCommand.
                var commands = (IList<IVisualPaintCommand>)Member(renderer, "ReadPaintCommands", new object[] { clip.Concat(font).ToArray() });
                Assert.Equal(new[] { "ClipRectCommand", "SetFontCommand" }, commands.Select(c => c.GetType().Name));
                // The commands are handed to the renderer, and the editor is then drawn to a
                // bitmap. VisuState is read only after that draw, which is when the asserts expect
                // the font command to have taken effect.
                Member(renderer, "ReceivePaintCommands", commands);
                using (var bitmap = new Bitmap(editor.Width, editor.Height))
                    editor.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                var state = ((IVisualEditorRenderer)renderer).VisuState;
                Assert.Equal(16, state.FontState.Size);
                Assert.True(state.FontState.Bold);
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), ((SolidBrush)state.FontBrush).Color);
                // The font's name is one byte short: its command asks for more than the stream holds.
                Assert.Throws<InvalidDataException>(() => Member(renderer, "ReadPaintCommands", new object[] { clip.Concat(font.Take(font.Length - 1)).ToArray() }));
            }
            finally
            {
                Close(editor);
            }
        }

        [Fact]
        public void TheEditorGoesOnlineWithTheLoggedInApplicationAndBackOffline()
        {
            Run.Run("new-project", "OnlineVisu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "OnlineVisu");
            var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/OnlineVisu", out IEditorViewFactory _);
            var editor = (VisualEditor)view.VisualEditor;
            try
            {
                // A freshly opened editor is offline until the application logs in.
                Assert.False(editor.IsOnline());
                Run.Run("login", "PLC/App");
                Adapt(editor);
                Assert.True(editor.IsOnline());
                // The online application must be the guid of PLC/App, the application that logged
                // in.
                Assert.Equal(Run.Find("PLC/App").ObjectGuid, editor.OnlineState.OnlineApplication);
                Run.Run("logout", "PLC/App");
                Adapt(editor);
                Assert.False(editor.IsOnline());
                // A null services argument is rejected even while the editor is offline.
                Assert.Throws<ArgumentNullException>(() => editor.SelectOnlineState(null, out OnlineState _));
            }
            finally
            {
                // Same cleanup as Close, since this test opens its editor without OpenOnline.
                if (editor.IsOnline())
                {
                    Run.Run("logout", "PLC/App");
                    Adapt(editor);
                }
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}
