using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Host;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;
using IPv2Node = _3S.ElreVia.PropertyView2.ITreeTableViewNode;
using IPv2Renderer = _3S.ElreVia.PropertyView2.ITreeTableViewRenderer;
using IPropertyView2Extension = _3S.ElreVia.PropertyView2.IPropertyView2Extension;

namespace ElreVia.Tests
{
    /// <summary>The visualization editor's property-grid extension (069) as the property view asks it for a property's cells.</summary>
    [Collection("Host")]
    public class PropertyViewExtensionTests
    {
        private const string Extension = "C2168A4E-61BD-4806-BB97-F38D1B7AAE99";
        private const string Extension2 = "3AD3299A-3510-44F1-9345-D1502DFE2B81";

        /// <summary>A property's row: its name and its value.</summary>
        private class Row : _3S.ElreVia.PropertyView2.ITreeTableNode
        {
            private readonly object[] _values;
            public Row(params object[] values) { _values = values; }
            public int ChildCount => 0;
            public bool HasChildren => false;
            public ITreeTableNode Parent => null;
            public ITreeTableNode GetChild(int nIndex) => null;
            public int GetIndex(ITreeTableNode node) => -1;
            public object GetValue(int nColumnIndex) => _values[nColumnIndex];
            public void SetValue(int nColumnIndex, object value) => _values[nColumnIndex] = value;
            public bool IsEditable(int nColumnIndex) => true;
            public void SwapChildren(int nIndex1, int nIndex2) { }
        }

        /// <summary>The view's node of a row whose value column has the renderer and editor given.</summary>
        private static TreeTableViewNode Show(TreeTableView view, object renderer, object editor, object value)
        {
            var model = new DefaultTreeTableModel();
            model.AddColumn("Property", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, true);
            model.AddColumn("Value", HorizontalAlignment.Left, (ITreeTableViewRenderer)renderer, (ITreeTableViewEditor)editor, true);
            var row = new Row("Value", value);
            model.AddRootNode(row);
            view.Model = model;
            return view.GetViewNode(row);
        }

        [Fact]
        public void TheExtensionGivesTheCellsOfDynamicTextsAccessRightsAndConstantsWithExpressions()
        {
            Run.Run("new-project", "Visu");
            Run.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "Errors");
            Run.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "States");
            var extension = ComponentManager.Singleton.CreateInstance<IPropertyViewExtension>(new Guid(Extension));
            using (var view = new TreeTableView())
            {
                // A dynamic text chooses one of the project's text lists (quoted), or none.
                var item = new PropertyViewItem { Type = PropertyViewType.DynamicText };
                object editor = extension.CreateTreeTableViewEditor(item);
                TreeTableViewNode node = Show(view, LabelTreeTableViewRenderer.NormalString, editor, "'States'");
                bool complete = false;
                var combo = (ComboBox)((ITreeTableViewEditor)editor).BeginEdit(node, 1, '\0', ref complete);
                Assert.Equal(new[] { "", "'Errors'", "'States'" }, combo.Items.Cast<string>().OrderBy(s => s));
                Assert.Equal("'States'", ((ITreeTableViewEditor)editor).AcceptEdit(node, combo));
                // No image pool in the project: no editor of its own for a dynamic image.
                Assert.Null(extension.CreateTreeTableViewEditor(new PropertyViewItem { Type = PropertyViewType.DynamicImage }));

                // Access rights: the cell says whether they are limited; without a user management no dialog opens.
                item = new PropertyViewItem { Type = PropertyViewType.UserManagement };
                var rights = (ITreeTableViewEditor)extension.CreateTreeTableViewEditor(item);
                node = Show(view, extension.CreateTreeTableViewRenderer(item), rights, new System.Collections.ArrayList());
                Assert.Null(rights.BeginEdit(node, 1, '\0', ref complete));

                // A constant with an expression shows its expression where the property is edited as one.
                item = new PropertyViewItem { Type = PropertyViewType.String, Tag = ConstantWithOptionalExpressionType.Expression };
                object renderer = LabelTreeTableViewRenderer.NormalString;
                extension.WrapTreeTableViewRenderer(item, ref renderer);
                var value = new ConstantWithOptionalExpression { Constant = 5, Expression = "PLC_PRG.nSpeed" };
                node = Show(view, renderer, null, value);
                Assert.Equal("PLC_PRG.nSpeed", ((ITreeTableViewRenderer)renderer).GetStringRepresentation(node, 1));
                value.Expression = string.Empty;
                Assert.Equal("5", ((ITreeTableViewRenderer)renderer).GetStringRepresentation(node, 1));
                // The replacement lasts only for the call.
                Assert.Same(value, node.CellValues[1]);

                // A font whose tag lists other than the target fonts (and colours) gets no editor.
                item = new PropertyViewItem { Type = PropertyViewType.Font, Tag = new System.Collections.ArrayList { 1, 2, 3 } };
                Assert.Null(extension.CreateTreeTableViewEditor(item));
            }
        }

        [Fact]
        public void TheElementTypeCellShowsItsValueOnTheConfigureButton()
        {
            Run.Run("new-project", "Visu");
            // The element type of a frame, in the property view and in the second view.
            var renderer = (ITreeTableViewRenderer)ComponentManager.Singleton.CreateInstance<IPropertyViewExtension>(new Guid(Extension))
                .CreateTreeTableViewRenderer(new PropertyViewItem { Type = PropertyViewType.String, Tag = "TheElementType" });
            IPv2Renderer renderer2 = ComponentManager.Singleton.CreateInstance<IPropertyView2Extension>(new Guid(Extension2))
                .CreateTreeTableViewRenderer(new PropertyViewItem { Type = PropertyViewType.Default, Tag = "TheElementType" });
            using (var view = new TreeTableView { Width = 600, Height = 100 })
            {
                TreeTableViewNode node = Show(view, renderer, null, "WWWWWWWW");
                view.Columns[1].Width = 400;
                System.Drawing.Rectangle cell = node.GetBounds(1, CellBoundsPortion.Cell);
                // The value's text stands dark in the left half of the cell, where the button's label is not.
                bool TextShown(Action<System.Drawing.Graphics> draw)
                {
                    using (var bitmap = new System.Drawing.Bitmap(cell.Right + 10, cell.Bottom + 10))
                    {
                        using (var g = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            g.Clear(System.Drawing.Color.White);
                            draw(g);
                        }
                        return Enumerable.Range(cell.X + 4, cell.Width / 2 - 4).Any(x =>
                            Enumerable.Range(cell.Y + 3, cell.Height - 6).Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.3f));
                    }
                }
                Assert.Equal((true, true), (TextShown(g => renderer.DrawCell(node, 1, g)), TextShown(g => renderer2.DrawCell(node, 1, g))));
            }
        }

        [Fact]
        public void TheSecondViewsExtensionChoosesATextListOrAVariableAndShowsAConstantsExpression()
        {
            Run.Run("new-project", "Visu");
            Run.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "Errors");
            var extension = ComponentManager.Singleton.CreateInstance<IPropertyView2Extension>(new Guid(Extension2));
            using (var view = new TreeTableView())
            {
                // A text list: the project's lists quoted; what is typed is a list where one has the name, else kept as typed
                // (a variable's name).
                var editor = extension.CreateTreeTableViewEditor(new PropertyViewItem { Type = PropertyViewType.TextList });
                var node = (IPv2Node)Show(view, LabelTreeTableViewRenderer.NormalString, null, "'Errors'");
                bool complete = false;
                var combo = (ComboBox)editor.BeginEdit(node, 1, '\0', ref complete);
                Assert.Equal(new[] { "", "'Errors'" }, combo.Items.Cast<string>());
                combo.SelectedIndex = -1;
                combo.Text = "Errors";
                Assert.Equal("'Errors'", editor.AcceptEdit(node, combo));
                combo.Text = "nSpeed";
                Assert.Equal("nSpeed", editor.AcceptEdit(node, combo));

                // A constant with an expression, in the second view too.
                var item = new PropertyViewItem { Type = PropertyViewType.Default, Tag = ConstantWithOptionalExpressionType.Expression };
                IPv2Renderer renderer = new _3S.ElreVia.PropertyView2.LabelTreeTableViewRenderer(false);
                extension.WrapTreeTableViewRenderer(item, ref renderer);
                node = (IPv2Node)Show(view, LabelTreeTableViewRenderer.NormalString, null, new ConstantWithOptionalExpression { Constant = 5, Expression = "PLC_PRG.nSpeed" });
                Assert.Equal("PLC_PRG.nSpeed", renderer.GetStringRepresentation(node, 1));
            }
        }
    }
}