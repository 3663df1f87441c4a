/*
 * Holds the types the property view uses to choose fonts. ExplicitFontDescription carries a
 * concrete font as a name, a style, a rounded integer size, a colour and the exact size.
 * FontPicker lists the element style's named fonts plus one explicit font in a drop-down.
 * TargetFontDialog lets the user pick one of the target's font names, a size and a colour.
 * ColorFontView is the value passed into and out of that dialog: ColorFontView sets the dialog's
 * starting state, and ColorFontViewInPixels builds a new font from the controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>A font chosen in the property view: a font name, style, size (pixels) and colour.</summary>
    public class ExplicitFontDescription : IFontDescription3, IAdditionalFontStyle, IScriptIdentification
    {
        private string _stName;
        private FontStyle _style;
        private int _nSize;
        private object _color;

        /// <summary>A font of the font dialog (its size in its own unit, taken as pixels).</summary>
        public ExplicitFontDescription(Font font, Color color, FontStyleFlags additionalFontStyle = FontStyleFlags.None, int nScriptIdentification = 0)
            : this(font.Name, font.Style, font.Size, color, additionalFontStyle, nScriptIdentification)
        {
        }

        /// <summary>
        /// The size is kept twice. Size is rounded with Math.Round, whose default rounds halves to
        /// even, so 12.5 gives 12 and 13.5 gives 14. DoubleFontSize keeps 12.5 as given.
        /// </summary>
        public ExplicitFontDescription(string stName, FontStyle style, float fSize, Color color, FontStyleFlags additionalFontStyle, int nScriptIdentification)
        {
            SetFontProperties(stName, style, (int)Math.Round(fSize));
            DoubleFontSize = fSize;
            // The colour is held as object, so SetColor can later store any colour representation;
            // this constructor always stores a System.Drawing.Color.
            _color = color;
            AdditionalFontStyle = additionalFontStyle;
            ScriptIdentification = nScriptIdentification;
        }

        public string Name => _stName;

        public FontStyle Style => _style;

        public int Size => _nSize;

        public object Color => _color;

        public double DoubleFontSize { get; set; }

        public FontStyleFlags AdditionalFontStyle { get; set; }

        public int ScriptIdentification { get; set; }

        public void SetColor(object objColor) => _color = objColor;

        /// <summary>
        /// Sets name, style and integer size together; DoubleFontSize is not touched, so after this
        /// call the two sizes can differ.
        /// </summary>
        public void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize)
        {
            _stName = stFontName;
            _style = fontstyle;
            _nSize = iFontSize;
        }

        /// <summary>
        /// Uses the rounded integer size: the name, then "; ", then for example 12.
        /// </summary>
        public override string ToString() => _stName + "; " + _nSize;
    }

    /// <summary>A font and its colour, as the target font dialog shows and gives them.</summary>
    public class ColorFontView
    {
        public ColorFontView(Color color, Font font)
        {
            Color = color;
            Font = font;
            // FontName starts as the font's name but is kept separately; the dialog sets it to the
            // typed text.
            FontName = font.Name;
        }

        public Color Color { get; set; }

        public Font Font { get; set; }

        public string FontName { get; set; }
    }

    /// <summary>
    /// The cell's choice of a font: one of the named fonts of the element's style, or the explicit font the cell holds.
    /// </summary>
    public class FontPicker : ComboBox
    {
        /// <summary>
        /// Kept apart from the list items, so ExplicitFontSelection can return it even when no
        /// entry is selected.
        /// </summary>
        private IFontDescription _explicitFont;

        public FontPicker()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public FontPicker(IEnumerable<INamedFontDescription> namedFonts)
            : this()
        {
            foreach (INamedFontDescription namedFont in namedFonts)
                Items.Add(new Entry(namedFont));
        }

        /// <summary>The named font chosen; null when the explicit font is.</summary>
        public INamedFontDescription NamedFontSelection
        {
            // Null when nothing is selected or when the selected entry holds the explicit font.
            get => (SelectedItem as Entry)?.Font as INamedFontDescription;
            set
            {
                // Matching goes by LocalizedName, not by reference, and every entry is checked, so
                // when two named fonts share a name the last one ends up selected; with no match
                // the selection stays as it was.
                foreach (Entry entry in Items)
                {
                    if (entry.Font is INamedFontDescription named && named.LocalizedName == value?.LocalizedName)
                        SelectedItem = entry;
                }
            }
        }

        /// <summary>The explicit font the cell holds (listed first).</summary>
        public IFontDescription ExplicitFontSelection
        {
            // Returns the stored explicit font whenever the selection is not a named font,
            // including when nothing is selected.
            get => (SelectedItem as Entry)?.Font is INamedFontDescription ? null : _explicitFont;
            set
            {
                _explicitFont = value;
                // Items.Add appends at the end of the list and returns the new index, which
                // becomes the selection. Each non-null set adds another entry, while setting null
                // clears the stored font but leaves the list and the selection unchanged.
                if (value != null)
                    SelectedIndex = Items.Add(new Entry(value));
            }
        }

        private class Entry
        {
            public Entry(IFontDescription font)
            {
                Font = font;
            }

            public IFontDescription Font { get; }

            /// <summary>
            /// Named fonts show their localized name; explicit fonts show the name and the rounded
            /// size, in the same form as ExplicitFontDescription.ToString.
            /// </summary>
            public override string ToString() => Font is INamedFontDescription named ? named.LocalizedName : Font.Name + "; " + Font.Size;
        }
    }

    /// <summary>
    /// Chooses one of the target's fonts (its names), a size, and one of the target's colours.
    /// </summary>
    public class TargetFontDialog : Form
    {
        private readonly ComboBox _cbFont = new ComboBox { Name = "_cbFont", DropDownStyle = ComboBoxStyle.DropDown, Dock = DockStyle.Top };
        /// <summary>
        /// The control limits the size to the range 1 through 500.
        /// </summary>
        private readonly NumericUpDown _nudSize = new NumericUpDown { Name = "_nudSize", Minimum = 1, Maximum = 500, Dock = DockStyle.Top };
        private readonly ComboBox _cbColor = new ComboBox { Name = "_cbColor", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private ColorFontView _colorFontView;

        public TargetFontDialog(IVisualTargetFonts fonts, Color[] colors)
        {
            Text = "Font";
            // A null fonts object or a null TargetFonts list leaves the font box empty; because
            // the box is a DropDown, a name can still be typed.
            if (fonts?.TargetFonts != null)
                foreach (IVisualTargetFont font in fonts.TargetFonts)
                    _cbFont.Items.Add(font.FontName);
            // A null colour array yields an empty colour box.
            foreach (Color color in colors ?? new Color[0])
                _cbColor.Items.Add(color);
            Button btnOK = new Button { Name = "_btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_cbColor);
            Controls.Add(_nudSize);
            Controls.Add(_cbFont);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
        }

        public bool HideFontColor
        {
            get => _bHideFontColor;
            // The assignment stores the flag, and its result sets the colour box's visibility in
            // the same expression.
            set => _cbColor.Visible = !(_bHideFontColor = value);
        }

        private bool _bHideFontColor;

        public FontStyleFlags AdditionalFontStyle { get; set; }

        public int ScriptIdentification { get; set; }

        /// <summary>The font shown when the dialog opens (its size in pixels).</summary>
        public ColorFontView ColorFontView
        {
            get => _colorFontView;
            set
            {
                _colorFontView = value;
                _cbFont.Text = value.FontName;
                // Sizes below 1 are raised to 1 to meet the up-down's Minimum; for example, 0.5
                // shows as 1.
                _nudSize.Value = (decimal)Math.Max(1f, value.Font.Size);
                // A colour that is not in the target's list leaves the colour box unselected;
                // ColorFontViewInPixels then falls back to the colour given here.
                if (_cbColor.Items.Contains(value.Color))
                    _cbColor.SelectedItem = value.Color;
            }
        }

        /// <summary>The font chosen, its size in pixels.</summary>
        public ColorFontView ColorFontViewInPixels
        {
            get
            {
                // The style comes from the starting font, because the dialog has no style control;
                // without a starting font it is Regular.
                FontStyle style = _colorFontView?.Font.Style ?? FontStyle.Regular;
                // The colour is chosen in this order: the colour picked in the list, else the
                // starting colour, else black.
                Color color = _cbColor.SelectedItem is Color chosen ? chosen : _colorFontView?.Color ?? Color.Black;
                // The font is built in pixel units from the typed name and the up-down's size.
                // FontName is set to the typed text, so that name is kept even when the Font
                // substitutes another family for an unknown name.
                return new ColorFontView(color, new Font(_cbFont.Text, (float)_nudSize.Value, style, GraphicsUnit.Pixel)) { FontName = _cbFont.Text };
            }
        }
    }
}
