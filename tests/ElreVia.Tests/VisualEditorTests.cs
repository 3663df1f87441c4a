using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visualization editor (069): the drawing state its renderers keep for 073's paint commands.</summary>
    [Collection("Host")]
    public class VisualEditorTests
    {
        /// <summary>A renderer that keeps the editor's drawing state, as the editor's renderers do.</summary>
        private class Renderer : IVisualEditorRenderer
        {
            public IVisuState VisuState { get; } = new VisuState();
            public object Data { get; set; }
            public void AddInvalidRect(Rectangle rect) { }
        }

        /// <summary>The fonts of the visualization's target device.</summary>
        private class TargetFont : IVisualTargetFont2, IVisualTargetFonts
        {
            public string FontName => "Visu";
            public string WindowsMatchingFontName => "Courier New";
            public string WindowsMatchingFontNameLight => "Arial|bold";
            public string WindowsMatchingFontNameMedium => null;
            public string WindowsMatchingFontNameBlack => null;
            public IVisualTargetFont[] TargetFonts => new IVisualTargetFont[] { this };
        }

        private static SetFontCommand SetFont(uint flags, string name)
        {
            byte[] data = BitConverter.GetBytes(0xFF000000u).Concat(BitConverter.GetBytes(flags)).Concat(BitConverter.GetBytes((ushort)14))
                .Concat(BitConverter.GetBytes((ushort)name.Length)).Concat(Encoding.Default.GetBytes(name)).ToArray();
            return new SetFontCommand(new ReadHelper(data, data.Length, true));
        }

        [Fact]
        public void SetFontDrawsATargetFontWithTheWindowsFontOfItsWeight()
        {
            var renderer = new Renderer();
            ((VisuState)renderer.VisuState).TargetFonts = new TargetFont();
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // No weight: the target font's Windows font.
                SetFont(0, "Visu").Execute(g, renderer);
                Assert.Equal("Courier New", renderer.VisuState.FontState.OriginalFontName);
                Assert.False(renderer.VisuState.FontState.Bold);
                // Light (the first style bit above the four of GDI+): its own Windows font, "|bold" making it bold.
                SetFont(0x10, "Visu").Execute(g, renderer);
                Assert.Equal("Arial", renderer.VisuState.FontState.OriginalFontName);
                Assert.True(renderer.VisuState.FontState.Bold);
                // Medium has no Windows font of its own: the command falls back to the plain one.
                SetFont(0x20, "Visu").Execute(g, renderer);
                Assert.Equal("Courier New", renderer.VisuState.FontState.OriginalFontName);
                // A font the target does not list keeps its name.
                SetFont(0x10, "Tahoma").Execute(g, renderer);
                Assert.Equal("Tahoma", renderer.VisuState.FontState.OriginalFontName);
            }
        }
    
        private static T Find<T>(Control page, string name) where T : Control => (T)page.Controls.Find(name, true).Single();

        [Fact]
        public void OptionPagesStoreWhatTheUserSetAndTheProjectSettingsFollow()
        {
            string message = null;
            Control failed = null;
            // The user options: what one page saves, the next page opened shows.
            bool gridVisible;
            using (var user = new OptionControlUser())
            {
                gridVisible = !Find<CheckBox>(user, "_cbGridVisible").Checked;
                Find<CheckBox>(user, "_cbGridVisible").Checked = gridVisible;
                Find<TextBox>(user, "_tbGridSize").Text = "25";
                Assert.True(user.Save(ref message, ref failed));
            }
            using (var user = new OptionControlUser())
            {
                Assert.Equal(gridVisible, Find<CheckBox>(user, "_cbGridVisible").Checked);
                Assert.Equal("25", Find<TextBox>(user, "_tbGridSize").Text);
            }
            // The project settings: a changed property support is handed to the project's visualization settings.
            using (var project = new OptionControl())
            {
                CheckBox support = Find<CheckBox>(project, "_cbGeneralPropertySupport");
                support.Checked = !support.Checked;
                Assert.True(project.Save(ref message, ref failed));
                Assert.Equal(support.Checked, new _3S.ElreVia.Host.VisualProjectSettings().UsePropertyHandling);
            }
        }

        [Fact]
        public void InterfaceEditorOffersTheDeclarationKeywordsOfItsFilterOnly()
        {
            const string stNamespace = "PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor.";
            var categories = (IDeclarationKeywordsInputAssistantCategory[])typeof(VisuState).Assembly.GetType(stNamespace + "CommonInputAssistantCategories")
                .GetMethod("GetDeclarationKeywordsCategories").Invoke(null, null);
            IInputAssistantItem[] items = categories.Single().GetItems(false, 0, Guid.Empty);
            // The scanner's keywords, of which the editor's filter keeps those of a declaration.
            Assert.Equal(new[] { "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT", "CONSTANT", "END_VAR" }, items.Select(i => i.Name));
            Assert.All(items, i => Assert.Equal(16, i.Icon.Width));
            // A category that no filter was given lists nothing.
            var unfiltered = (IInputAssistantCategory)Activator.CreateInstance(typeof(VisuState).Assembly.GetType(stNamespace + "DeclarationKeywordsInputAssistantCategory"), true);
            Assert.Empty(unfiltered.GetItems(false, 0, Guid.Empty));
        }
    }
}
