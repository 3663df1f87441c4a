using System;
using System.Drawing;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView
{
    /// <summary>
    /// Shows a font cell as a localized name or as "name; size in points", with any additional
    /// style appended after a semicolon.
    /// </summary>
    public class NamedFontRenderer : LabelTreeTableViewRenderer
    {
        #region static members

        private static NamedFontRenderer s_Singleton = new NamedFontRenderer();

        #endregion

        #region constructors

        public NamedFontRenderer()
            : base(false)
        {
        }

        #endregion

        #region ILabelTreeTableViewRenderer Members
        /// <summary>
        /// draws the value of the node in the column referred by its index.
        /// </summary>
        /// <param name="node">The node with the value that shall be drawn.</param>
        /// <param name="nColumnIndex">The index of the column in which the value 
        ///  shall be drawn.</param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            // The direct cast throws InvalidCastException if the view is not a Control, so the
            // null check below only handles a null view.
            System.Windows.Forms.Control control = (System.Windows.Forms.Control)node.View;
            if (control == null)
                throw new ArgumentException("The node is not associated with a view.");
            IFontDescription fontDesc = (IFontDescription)node.CellValues[nColumnIndex];
            StringFormat sf = _leftFormat;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextBounds);

            string additionalString = string.Empty;

            if (fontDesc is IAdditionalFontStyle)
            {
                FontStyleFlags addStyle = ((IAdditionalFontStyle)fontDesc).AdditionalFontStyle;
                // The checks run from the lightest weight to the heaviest, so when several weight
                // bits are set only the first match is shown; italic is shown only together with a
                // weight.
                if (((addStyle & FontStyleFlags.LightBit) != 0) &&
                    ((addStyle & FontStyleFlags.ItalicBit) != 0))
                {
                    additionalString += Strings.font_light_italic;
                }
                else if ((addStyle & FontStyleFlags.LightBit) != 0)
                {
                    additionalString += Strings.font_light;
                }
                else if (((addStyle & FontStyleFlags.MediumBit) != 0) &&
                         ((addStyle & FontStyleFlags.ItalicBit) != 0))
                {
                    additionalString += Strings.font_medium_italic;
                }
                else if ((addStyle & FontStyleFlags.MediumBit) != 0)
                {
                    additionalString += Strings.font_medium;
                }
                else if (((addStyle & FontStyleFlags.BoldBit) != 0) &&
                         ((addStyle & FontStyleFlags.ItalicBit) != 0))
                {
                    additionalString += Strings.font_bold_italic;
                }
                else if ((addStyle & FontStyleFlags.BoldBit) != 0)
                {
                    additionalString += Strings.font_bold;
                }
                else if (((addStyle & FontStyleFlags.BlackBit) != 0) &&
                         ((addStyle & FontStyleFlags.ItalicBit) != 0))
                {
                    additionalString += Strings.font_black_italic;
                }
                else if ((addStyle & FontStyleFlags.BlackBit) != 0)
                {
                    additionalString += Strings.font_black;
                }
            }

            string name = fontDesc.Name;

            // Where present use DisplayName for TTF-Fonts instead of name of font family which can contain symbols
            if (fontDesc is IFontDescription4 )
            {
                string displayName = (fontDesc as IFontDescription4).DisplayName;
                if (!String.IsNullOrEmpty(displayName))
                    name = displayName;
            }

            using (Brush brush = new SolidBrush(control.ForeColor))
            using (Font fnt = new Font(name,
                Utilities.FontSizePx2Pt(fontDesc.Size),
                fontDesc.Style, GraphicsUnit.Point))
            {
                string s;
                if (fontDesc is INamedFontDescription)
                {
                    s = ((INamedFontDescription)fontDesc).LocalizedName;
                }
                else if (!String.IsNullOrEmpty(name))
                {
                    // OBSOLETE use only Double...
                    float fSize = (fontDesc is IFontDescription3 &&
                        ((IFontDescription3)fontDesc).DoubleFontSize > 0.1) ?
                        (float)((fontDesc as IFontDescription3).DoubleFontSize) : fontDesc.Size;
                    // Rounded to whole points; for example, a size converted to 10.6 pt is shown
                    // as 11.
                    s = name + "; " + Math.Round(Utilities.FontSizePx2Pt(fSize), 0).ToString();
                }
                else
                {
                    // With no name at all, the text comes from the font converter instead.
                    s = Utilities.AdaptFontSize(ConvertToString(fnt));
                }

                if (!String.IsNullOrEmpty(additionalString))
                {
                    s += "; " + additionalString;
                }

                // text should start some pixels right from start position of bounds
                bounds.X += 2;
                bounds.Width -= 2;

                // May return a smaller font so the text fits the row height; only a newly created
                // font is disposed here, because fnt is disposed by its using block.
                System.Drawing.Font fnt2 = Utilities.LimitFontHeightToRectangle(name, fnt, g, bounds);

                g.DrawString(s, fnt2, brush, bounds, sf);
                if (!object.ReferenceEquals(fnt2, fnt))
                    fnt2.Dispose();
            }
        }

        /// <summary>
        /// gets the editable area of the cell for showing unlimited 
        /// text of the node value in an edit control for the column referred by its index.
        /// </summary>
        /// <param name="node">The node for which shall be giving an editable area.</param>
        /// <param name="nColumnIndex">The index of the column for which the 
        ///  editable area shall be given.</param>
        /// <param name="g">The GDI+ graphics instance that can be used to calculate
        ///  the area using the method System.Drawing.Graphics.MeasureString.</param>
        /// <returns>The editable area.</returns>
        public override System.Drawing.Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetEditableArea(node, nColumnIndex, g);
        }


        /// <summary>
        /// gets the width of the column that is required for drawing the node's value. 
        /// </summary>
        /// <param name="node">The node for which the width shall be calculated.</param>
        /// <param name="nColumnIndex">The index of the column for which the 
        /// preferred width shall be calculated..</param>
        /// <param name="g">Tha GDI+ graphics instance that can be used for calculating 
        ///  the width using the method System.Drawing.Graphics.MeasureString.</param>
        /// <returns>The preferred width.</returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g);
        }

        /// <summary>
        /// gets an instance of this renderer class that applies to the 
        ///  System.Drawing.StringAlignment.Near as horizontal alignment
        ///  and to the System.Drawing.StringAlignment.Center as vertical alignment.
        /// </summary>
        public static ITreeTableViewRenderer Singleton
        {
            get
            {
                return s_Singleton;
            }
        }

        #endregion
    }
}
