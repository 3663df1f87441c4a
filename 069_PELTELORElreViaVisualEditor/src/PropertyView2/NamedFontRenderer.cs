/*
 * Draws a font-valued cell as text written in that font. DrawCell picks the name to use, builds a
 * point-sized Font from the stored pixel size, composes the label through GetStringToDisplay and
 * GetFontStyle, and shrinks the font when needed so it fits the cell. Named fonts show their
 * localized name, explicit fonts show name and rounded point size, and extra weights such as light
 * or black are appended as localized text. A shared static instance is exposed through Singleton.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
   public class NamedFontRenderer : LabelTreeTableViewRenderer
   {
      private static NamedFontRenderer s_Singleton = new NamedFontRenderer();

      public NamedFontRenderer()
         : base(false)
      {
      }

      /// <summary>Gets a default instance that can be used for all treetableview controls.</summary>
      public static ITreeTableViewRenderer Singleton
      {
         get { return s_Singleton; }
      }

      public override void DrawCell(ITreeTableViewNode node, Int32 nColumnIndex, Graphics g)
      {
         ITreeTableView view = TestForArgs(node, g);

         // The cell value must be an IFontDescription; the cast throws for anything else.
         IFontDescription fontDesc = (IFontDescription)node.CellValues[nColumnIndex];

         StringFormat format = _leftFormat;
         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
         String fontStyleString = string.Empty;
         if (fontDesc is IAdditionalFontStyle)
         {
            FontStyleFlags additionalStyle = ((IAdditionalFontStyle)fontDesc).AdditionalFontStyle;
            fontStyleString = GetFontStyle(additionalStyle);
         }

         // A non-empty DisplayName replaces the stored name both for building the font and in the
         // label.
         String fontName = fontDesc.Name;
         if (fontDesc is IFontDescription4)
         {
            String displayName = ((IFontDescription4)fontDesc).DisplayName;
            if (!String.IsNullOrEmpty(displayName))
               fontName = displayName;
         }

         // Stored sizes are pixels and are converted to points for drawing; the brush and font are
         // disposed once the cell is drawn.
         using (Brush foreBrush = new SolidBrush(view.ForeColor))
         using (Font font = new Font(fontName, Utilities.FontSizePx2Pt(fontDesc.Size), fontDesc.Style, GraphicsUnit.Point))
         {
            String stringToDisplay = GetStringToDisplay(fontDesc, font, fontName, fontStyleString);
            // Indents the text by two pixels while keeping its right edge where it was.
            bounds.X += 2;
            bounds.Width -= 2;
            // The helper may hand back the same font or a new, smaller one; only a new one is
            // disposed here, since the original is owned by the using block.
            Font font2 = Utilities.LimitFontHeightToRectangle(fontName, font, g, bounds);
            g.DrawString(stringToDisplay, font2, foreBrush, bounds, format);
            if (font2 != font)
               font2.Dispose();
         }
      }

      private ITreeTableView TestForArgs(ITreeTableViewNode node, Graphics g)
      {
         if (node == null)
            throw new ArgumentNullException("node");

         if (g == null)
            throw new ArgumentNullException("g");

         if (node.View == null)
            throw new ArgumentException("The node is not associated with a view.");

         return node.View;
      }

      /// <summary>
      /// Chooses one of three labels: a named font's localized name, name plus point size for an
      /// explicit font with a name, or converted text of the Font object when the name is empty.
      /// Style text, if any, is appended after "; ".
      /// </summary>
      private String GetStringToDisplay(IFontDescription fontDesc, Font font, String fontName, String stFontStyle)
      {
         INamedFontDescription namedFont = fontDesc as INamedFontDescription;
         String stringToDisplay;
         if (namedFont != null)
         {
            stringToDisplay = namedFont.LocalizedName;
         }
         else if (!String.IsNullOrEmpty(fontName))
         {
            // Same size preference as the editor: DoubleFontSize above 0.1 beats Size. The pixel
            // value is converted to points and rounded to a whole number, so the label reads as
            // the name followed by a whole point count.
            float fontSizePxElementAsCompleteNumber = (fontDesc is IFontDescription3) && (float)((IFontDescription3)fontDesc).DoubleFontSize > 0.100 ? 
                                                          (float)((IFontDescription3)fontDesc).DoubleFontSize : fontDesc.Size;

            stringToDisplay = fontName + "; " + Math.Round(Utilities.FontSizePx2Pt(fontSizePxElementAsCompleteNumber), 0).ToString();
         }
         else
         {
            // Falls back to the converted text of the Font object, passed through AdaptFontSize.
            stringToDisplay = Utilities.AdaptFontSize(ConvertToString(font));
         }

         if (!string.IsNullOrEmpty(stFontStyle))
            stringToDisplay += "; " + stFontStyle;

         return stringToDisplay;
      }

      /// <summary>
      /// Checks weights in a fixed order, Light, Medium, Bold, then Black, and returns the first
      /// one set, in its italic form when Italic is also set. So Light with Bold yields only the
      /// light text, and Italic alone yields an empty string.
      /// </summary>
      private String GetFontStyle(FontStyleFlags additionalFontStyle)
      {
         String stFontStyle = string.Empty;

         if ((additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light &&
             (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            stFontStyle += Strings.font_light_italic;
         else if ((additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
            stFontStyle += Strings.font_light;
         else if ((additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium &&
                  (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            stFontStyle += Strings.font_medium_italic;
         else if ((additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
            stFontStyle += Strings.font_medium;
         else if ((additionalFontStyle & FontStyleFlags.Bold) == FontStyleFlags.Bold &&
                  (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            stFontStyle += Strings.font_bold_italic;
         else if ((additionalFontStyle & FontStyleFlags.Bold) == FontStyleFlags.Bold)
            stFontStyle += Strings.font_bold;
         else if ((additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black &&
                  (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            stFontStyle += Strings.font_black_italic;
         else if ((additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
            stFontStyle += Strings.font_black;

         return stFontStyle;
      }
   }
}
