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
        private class Renderer : IOnlineEditorRenderer
        {
            private class State : IVisuState
            {
                public Pen LineState { get; set; }
                public Font FontState { get; set; }
                public Brush FontBrush { get; set; }
            }

            public IVisuState VisuState { get; } = new State();
            public object Data { get; set; }
            public Size Size => new Size(600, 400);
            public Control InputControl { get; set; }
            public List<uint> Events { get; } = new List<uint>();
            public void AddInvalidRect(Rectangle rect) { }
            public void PostEvent(uint eventId, uint param1, uint param2, Rectangle rect, byte[] data) => Events.Add(eventId);
        }

        private static object Command(string stTypeGuid, byte[] data, params object[] more)
        {
            var args = new List<object> { new ReadHelper(data, data.Length, true) };
            args.AddRange(more);
            return Activator.CreateInstance(ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid)).GetType(), args.ToArray());
        }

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
                tip[11] = 1;
                ((CommandBase)Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", tip, false)).Execute(g, renderer);
                Assert.Equal(new uint[] { 513, 513 }, renderer.Events);
                Assert.Equal(Color.FromArgb(255, 255, 225), bitmap.GetPixel(121, 61));
            }
            Assert.ThrowsAny<Exception>(() => Command("42941FA5-6858-419F-AEC6-FABCFF1AFEB6", new byte[] { 7, 0, 0, 0 }, false));
        }
    }
}
