using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using _3S.ElreVia.Controls;
// using _3S.ElreVia.Controls.PropertyView; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.RuntimeStorage; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Core.Variables; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Core.VisualElementModel; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImagePool;
// using _3S.ElreVia.Import; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.LanguageModelUtilities;
// using _3S.ElreVia.ObjectManager; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.PropertyView;
// using _3S.ElreVia.TextListObject; (host namespace that nothing here uses; the stand-in has no type in it)
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class FontFlagUtilities
    {
        internal static FontStyle FontStyleFromFontStyleFlags(uint uiFontStyleFlags)
        {
            var style = FontStyle.Regular;
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Bold) != 0)
                style |= FontStyle.Bold;
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Italic) != 0)
                style |= FontStyle.Italic;
            if ((uiFontStyleFlags & (uint)FontStyleFlags.Underline) != 0)
                style |= FontStyle.Underline;
            if ((uiFontStyleFlags & (uint)FontStyleFlags.StrikeOut) != 0)
                style |= FontStyle.Strikeout;
            return style;
        }

        internal static FontStyleFlags FontStyleFlagsFromFontStyle(FontStyle style)
        {
            FontStyleFlags flags = FontStyleFlags.Normal;
            if ((style & FontStyle.Bold) != FontStyle.Regular)
                flags |= FontStyleFlags.Bold;
            if ((style & FontStyle.Italic) != FontStyle.Regular)
                flags |= FontStyleFlags.Italic;
            if ((style & FontStyle.Strikeout) != FontStyle.Regular)
                flags |= FontStyleFlags.StrikeOut;
            if ((style & FontStyle.Underline) != FontStyle.Regular)
                flags |= FontStyleFlags.Underline;
            return flags;
        }
    }

    static class FontArrayListHelper
    {
        static Color RetrieveExplicitFontColor(IFontDescription font)
        {
            if (font == null)
            {
                throw new System.ArgumentNullException(nameof(font));
            }
            if (font.Color is Color color1)
            {
                return color1;
            }

            System.Diagnostics.Debug.Assert(font.Color is INamedStyleColor, "font.Color is INamedStyleColor");

            var color2 = font.Color as INamedStyleColor;
            System.Diagnostics.Debug.Assert(color2 != null, "color != null");

            return color2.OriginalColor;
        }

        /// <summary>
        /// Builds a five-entry list: name, size as float, style flags as uint, a zero byte, and the
        /// ARGB colour as uint. CreateFontDescription reads the same positions.
        /// </summary>
        internal static ArrayList CreateArrayListFont(IFontDescription fontDesc)
        {
            if (fontDesc == null)
            {
                throw new System.ArgumentNullException(nameof(fontDesc));
            }
            var list = new ArrayList(5)
            {
                fontDesc.Name,
                (float)fontDesc.Size,
                (uint)FontFlagUtilities.FontStyleFlagsFromFontStyle(fontDesc.Style),
                (byte)0
            };

            // A named style colour is stored by its original colour, so the list holds a fixed
            // colour.
            var color = (uint)RetrieveExplicitFontColor(fontDesc).ToArgb();

            list.Add(color);
            return list;
        }

        /// <summary>
        /// Float sizes are rounded, for example 10.5f becomes 10 with banker's rounding. Index 3 is
        /// ignored, and a fifth entry is required even though the validity check only asks for
        /// three.
        /// </summary>
        internal static IFontDescription CreateFontDescription(ArrayList al)
        {
            if (!IsArrayListFontConfiguration(al))
                throw new System.ArgumentException(@"No valid font description", nameof(al));
            int size;
            if (al[1] is float sizeF)
            {
                size = (int)Math.Round(sizeF);
            }
            else
            {
                var ts_size = new TypeSafeInteger(al[1]);
                size = ts_size.AsInt;
            }
            TypeSafeInteger ts_style = new TypeSafeInteger(al[2]);
            TypeSafeInteger ts_color = new TypeSafeInteger(al[4]);

            var fontDesc = new FontDescription((string)al[0], size, FontFlagUtilities.FontStyleFromFontStyleFlags(ts_style.AsUInt), Color.FromArgb(ts_color.AsInt), FontStyleFlags.Normal, 0);
            return fontDesc;
        }

        /// <summary>
        /// A numeric size of 0 marks a list that is not a font description. A non-numeric size is
        /// accepted only when it is a float.
        /// </summary>
        internal static bool IsArrayListFontConfiguration(ArrayList al)
        {
            if (al == null)
                return false;//Missing differentiation VEField - TARGET_VISU_TEXT_TABLE - ArrayList

            if (al.Count < 3)
                return false;
            if (string.IsNullOrEmpty((al[0] as string)))
                return false;

            if (!TypeSafeInteger.IsNumeric(al[1]))
                return (al[1] is float);

            var ts_size = new TypeSafeInteger(al[1]);     /*zur Unterscheidung ob es sich um eine FontDescription oder um eine VETextTableTargetVisuText handelt.
														Bei richtigem Aufruf ist size immer != 0 (durch Check auf integer )*/
            return ts_size.AsInt != 0;
        }
    }
}
