using System;
using System.Drawing;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visualization parts as the host joins them: paint commands (073), the repository's attribute provider (071).</summary>
    [Collection("Host")]
    public class VisualElementsTests
    {
        /// <summary>The renderer that replays the commands (the visual editor's, 069, is not in the build).</summary>
        internal class Renderer : IVisualEditorRenderer
        {
            private class State : IVisuState
            {
                public Pen LineState { get; set; }
                public Font FontState { get; set; }
                public Brush FontBrush { get; set; }
            }

            public IVisuState VisuState { get; } = new State();
            public object Data { get; set; }
            public void AddInvalidRect(Rectangle rect) { }
        }

        /// <summary>A command's data in the stream, Intel byte order.</summary>
        private static ReadHelper Stream(params object[] fields)
        {
            byte[] data = fields.SelectMany(f => f is short s ? BitConverter.GetBytes(s) : f is ushort w ? BitConverter.GetBytes(w)
                : f is uint dw ? BitConverter.GetBytes(dw) : Encoding.Default.GetBytes((string)f)).ToArray();
            return new ReadHelper(data, data.Length, true);
        }

        [Fact]
        public void PaintCommandsClipAndSetTheFontOfTheRenderer()
        {
            // The host finds the commands by their type guids.
            Assert.IsType<ClipRectCommand>(ComponentManager.Singleton.CreateInstance(new Guid("1D504091-9CDF-41CD-AB95-84AE8F924AB6")));
            var renderer = new Renderer();
            using (var bitmap = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                new ClipRectCommand(Stream((short)10, (short)20, (short)30, (short)40)).Execute(g, renderer);
                Assert.Equal(new RectangleF(10, 20, 21, 21), g.ClipBounds);
                new UnClipRectCommand(Stream((short)10, (short)20, (short)30, (short)40)).Execute(g, renderer);
                Assert.True(g.IsClipEmpty == false && g.ClipBounds.Width > 100);
                // A height of 0 in the stream gives a font of 12 pixels; bold is bit 1.
                new SetFontCommand(Stream(0xFF0000FFu, 2u, (ushort)0, (ushort)5, "Arial")).Execute(g, renderer);
                Assert.Equal(12, renderer.VisuState.FontState.Size);
                Assert.True(renderer.VisuState.FontState.Bold);
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), ((SolidBrush)renderer.VisuState.FontBrush).Color);
            }
        }

        [Fact]
        public void TheAttributeProviderPublishesTheConvertersAttributeNames()
        {
            var provider = (IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("C0708C3E-34E4-4C5B-B371-914D77360831"));
            string[] names = provider.ProvidedAttributes.Select(a => a.Name).ToArray();
            // The element interface's constants, and the names the provider lists itself.
            Assert.Contains("visualelementinterface_omit", names);
            Assert.Contains("ieccodeconversion_publish", names);
        }
    }
}
