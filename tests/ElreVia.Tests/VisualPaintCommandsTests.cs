/*
 * Replays paint commands against a stub renderer. Each command is built from a byte stream wrapped
 * in a ReadHelper, with its type learned from a component created by type guid, and is then
 * executed on a bitmap's Graphics. The stub records posted events and the input control a command
 * opens. Short streams are expected to fail while the command is constructed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The paint commands (073) that set the line and draw tooltips, made by the host from their type guids and the stream.</summary>
    [Collection("Host")]
    public class VisualPaintCommandsTests
    {
        /// <summary>The online renderer that replays the commands (the visual editor's, 069, is not in the build).</summary>
        private class Renderer : VisualElementsTests.Renderer, IOnlineEditorRenderer2
        {
            public Size Size => new Size(600, 400);
            public Control InputControl { get; set; }
            public Control Control => null;
            /// <summary>
            /// Every PostEvent call appends its event id, while LastParam1 and LastData keep only
            /// the latest call's values.
            /// </summary>
            public List<uint> Events { get; } = new List<uint>();
            public byte[] LastData;
            public uint LastParam1;
            public void PostEvent(uint eventId, uint param1, uint param2, Rectangle rect, byte[] data)
            {
                Events.Add(eventId);
                LastParam1 = param1;
                LastData = data;
            }
        }

        /// <summary>
        /// The component manager's instance only supplies the command's type. A second instance is
        /// built by Activator with a ReadHelper over the whole array first, then any extra
        /// arguments. A constructor failing on a short stream surfaces wrapped in
        /// TargetInvocationException, hence ThrowsAny.
        /// </summary>
        private static object Command(string stTypeGuid, byte[] data, params object[] more)
        {
            var args = new List<object> { new ReadHelper(data, data.Length, true) };
            args.AddRange(more);
            return Activator.CreateInstance(ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid)).GetType(), args.ToArray());
        }

        /// <summary>
        /// After execution the renderer's line state reads opaque red, width 3 and a dashed style.
        /// </summary>
        [Fact]
        public void TheLineCommandGivesTheRendererItsDashedPen()
        {
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
                ((CommandBase)Command("FA87E8E8-262E-4182-B456-3AC2142BDE7B", new byte[] { 1, 0, 0, 0, 0, 0, 0xFF, 0xFF, 3, 0 })).Execute(g, renderer);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), renderer.VisuState.LineState.Color);
            Assert.Equal(3, renderer.VisuState.LineState.Width);
            Assert.Equal(DashStyle.Dash, renderer.VisuState.LineState.DashStyle);
        }

        /// <summary>
        /// The same tooltip executed twice posts one event, so an unchanged repeat is not reported.
        /// After one byte changes, it posts again and the bitmap holds the checked colour at
        /// (121,61). A four-byte stream fails during construction.
        /// </summary>
        [Fact]
        public void ATooltipIsReportedOnceWhereItIsDrawnUntilItIsNewAgainAndAShortStreamIsRefused()
        {
            byte[] tip = { 5, 0, (byte)'H', (byte)'e', (byte)'l', (byte)'l', (byte)'o', 100, 0, 40, 0, 0, 0, 0, 0 };
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(600, 400))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                ((CommandBase)Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", tip, false)).Execute(g, renderer);
                ((CommandBase)Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", tip, false)).Execute(g, renderer);
                Assert.Equal(new uint[] { 513 }, renderer.Events);
                // Changing this byte makes the next command differ from the one already reported.
                tip[11] = 1;
                ((CommandBase)Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", tip, false)).Execute(g, renderer);
                Assert.Equal(new uint[] { 513, 513 }, renderer.Events);
                Assert.Equal(Color.FromArgb(255, 255, 225), bitmap.GetPixel(121, 61));
            }
            Assert.ThrowsAny<Exception>(() => Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", new byte[] { 7, 0, 0, 0 }, false));
        }

        /// <summary>An edit box's stream: its rectangle (10,10)-(110,30), Arial 12, centred, then the initial value's bytes.</summary>
        private static List<byte> EditBoxStream(byte[] value)
        {
            var stream = new List<byte>();
            foreach (short field in new short[] { 0, 0, 10, 10, 110, 30 })
                stream.AddRange(BitConverter.GetBytes(field));
            stream.AddRange(new byte[] { 0, 0, 0, 0, 12, 0, 5, 0 });
            stream.AddRange(System.Text.Encoding.ASCII.GetBytes("Arial"));
            stream.AddRange(new byte[] { 0, 0 });
            // The length counts bytes, not characters: "42" as UTF-16 gives 4.
            stream.AddRange(BitConverter.GetBytes((ushort)value.Length));
            stream.AddRange(value);
            return stream;
        }

        /// <summary>
        /// OnKeyPress is protected on Control, so it is invoked by reflection to simulate pressing
        /// Return.
        /// </summary>
        private static void PressReturn(TextBox box)
        {
            typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
        }

        /// <summary>
        /// With flags 3 after the value, the box shows the UTF-16 value and masks it with '*'. On
        /// Return it posts the text as UTF-16 plus two zero bytes, with the flags as the first
        /// parameter.
        /// </summary>
        [Fact]
        public void AnEditBoxWithFlagsMasksAWideValueAndPostsItWideWithTwoZeros()
        {
            List<byte> stream = EditBoxStream(System.Text.Encoding.Unicode.GetBytes("42"));
            stream.AddRange(new byte[] { 3, 0 });
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
                ((CommandBase)Command("3B864E4B-8E62-409d-B6A1-FA415D8D7521", stream.ToArray())).Execute(g, renderer);
            var box = (TextBox)renderer.InputControl;
            Assert.Equal("42", box.Text);
            Assert.Equal('*', box.PasswordChar);
            box.Text = "57";
            PressReturn(box);
            Assert.Equal(new uint[] { 512 }, renderer.Events);
            Assert.Equal(3u, renderer.LastParam1);
            Assert.Equal(new byte[] { (byte)'5', 0, (byte)'7', 0, 0, 0 }, renderer.LastData);
            // Without its flags word the stream is too short.
            stream.RemoveRange(stream.Count - 2, 2);
            Assert.ThrowsAny<Exception>(() => Command("3B864E4B-8E62-409d-B6A1-FA415D8D7521", stream.ToArray()));
        }

        /// <summary>
        /// ReadIndex stays 0 after construction, so the close command takes no bytes from the
        /// stream; executing and invalidating it posts nothing and opens no control.
        /// </summary>
        [Fact]
        public void CloseTooltipReadsNothingOfTheStreamAndLeavesTheRendererAsItIs()
        {
            var rh = new ReadHelper(new byte[] { 1, 2 }, 2, true);
            var close = (CloseTooltipCommand)Activator.CreateInstance(ComponentManager.Singleton.CreateInstance(new Guid("0A2BCCA8-1916-43DB-9326-C789E69A2CC6")).GetType(), rh);
            Assert.Equal(0, rh.ReadIndex);
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
                close.Execute(g, renderer);
            ((IVisualInvalidateCommand)close).ExecuteInvalidate(renderer);
            Assert.Empty(renderer.Events);
            Assert.Null(renderer.InputControl);
        }

        /// <summary>
        /// This edit box opens a TextBox at (13,13), three pixels inside the stream's (10,10)
        /// corner, with the ASCII value as text; Return posts the text plus one zero byte.
        /// </summary>
        [Fact]
        public void AnEditBoxTakesTheOnlineInputPostsItOnReturnAndClosesWhenTheControllerAccepts()
        {
            List<byte> stream = EditBoxStream(new[] { (byte)'4', (byte)'2' });
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                ((CommandBase)Command("A9996BFB-1A6F-4C3D-AC03-2F332E5BA995", stream.ToArray())).Execute(g, renderer);
                var box = (TextBox)renderer.InputControl;
                Assert.Equal("42", box.Text);
                Assert.Equal(new Point(13, 13), box.Location);
                box.Text = "57";
                PressReturn(box);
                Assert.Equal(new uint[] { 512 }, renderer.Events);
                Assert.Equal(new byte[] { (byte)'5', (byte)'7', 0 }, renderer.LastData);
                // The controller refuses the value: the box stays open; it accepts it: the box is closed.
                ((CommandBase)Command("9EAAE381-44B8-475E-B589-686FC595F968", new byte[] { 1, 0 })).Execute(g, renderer);
                Assert.Same(box, renderer.InputControl);
                ((CommandBase)Command("9EAAE381-44B8-475E-B589-686FC595F968", new byte[] { 0, 0 })).Execute(g, renderer);
                Assert.Null(renderer.InputControl);
            }
        }
    }
}
