/*
 * Supporting types for showing and editing visual element members: an equality comparer for
 * LibManAndNode entries, property view renderers, a table of member attribute names, and a helper
 * that classifies TypeClass values. Each renderer factory creates one renderer in its constructor
 * and returns that same instance for every Guid it is asked for. ExtendedVariableRenderer turns a
 * variable, a text-list enumeration or any convertible value into a single line of text.
 * ConversionOfVariableRenderer paints the conversion part of a variable but reports the variable
 * name as its string form. IECTypeConverter maps each TypeClass to a default CLR value, a property
 * view editor type and yes/no classifications.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Two entries are equal when their library managers have equal MetaObjects and their display
    /// names match ignoring case; the hash combines the same two parts.
    /// </summary>
    internal class LibManAndNodeEqualityComparer : IEqualityComparer<LibManAndNode>
    {
        public bool Equals(LibManAndNode x, LibManAndNode y)
        {
            // LibMan must implement IObject, since the explicit cast throws otherwise.
            return ((IObject)x.LibMan).MetaObject.Equals(((IObject)y.LibMan).MetaObject)
                && x.DisplayName.Equals(y.DisplayName, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(LibManAndNode obj)
        {
            // XOR of the two hashes; the null check lets a missing display name hash like an empty
            // one.
            return ((IObject)obj.LibMan).MetaObject.GetHashCode()
                ^ StringComparer.OrdinalIgnoreCase.GetHashCode(obj.DisplayName ?? string.Empty);
        }
    }

    /// <summary>
    /// The guid argument is ignored, and every request gets the single renderer made in the
    /// constructor. Sharing it works because ExtendedVariableRenderer keeps no fields.
    /// </summary>
    internal sealed class ExtendedVariableRendererFactory : IPropertyViewRendererFactory
    {
        private ExtendedVariableRenderer _renderer;

        internal ExtendedVariableRendererFactory()
        {
            _renderer = new ExtendedVariableRenderer();
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
    }

    public class ExtendedVariableRenderer : IPropertyViewRenderer
    {
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");
            // A null value draws nothing. That check comes before the Graphics check, so a null g
            // only throws for cells that have a value.
            if (nodeDescription.Value == null)
                return;
            if (g == null)
                throw new ArgumentNullException("g");

            // Text is chosen in this order: the variable name of an IVariableWithConversion, then
            // the enumeration name, then the value itself if it is a string, then the invariant
            // string from a TypeConverter.
            string text = null;
            IVariableWithConversion variable;
            ITextListEnumerationInfo enumInfo;
            if ((variable = nodeDescription.Value as IVariableWithConversion) != null)
            {
                text = variable.Variable;
            }
            else if ((enumInfo = nodeDescription.Value as ITextListEnumerationInfo) != null)
            {
                ITextListEnumerationInfo2 enumInfo2 = enumInfo as ITextListEnumerationInfo2;
                // Example: an enumeration named N of type T is drawn as "N<T>", or as just "N"
                // when it is marked for a table element.
                if (enumInfo2 != null && enumInfo2.IsForTableElement)
                    text = enumInfo.Name;
                else
                    text = string.Format("{0}<{1}>", enumInfo.Name, enumInfo.Type.ToString());
            }
            else
            {
                text = nodeDescription.Value as string;
                if (text == null)
                {
                    // Fallback for values that are not strings. If no converter can produce a
                    // string, text stays null and an empty string is drawn.
                    TypeConverter converter = TypeDescriptor.GetConverter(nodeDescription.Value);
                    if (converter != null && converter.CanConvertTo(typeof(string)))
                        text = converter.ConvertToInvariantString(nodeDescription.Value);
                }
            }

            // Every line break becomes two spaces so the value draws on one line. CRLF is replaced
            // first, so it gives two spaces rather than four.
            text = (text ?? string.Empty).Replace("\r\n", "  ");
            text = text.Replace("\r", "  ");
            text = text.Replace("\n", "  ");

            // The text is inset 3 units from the left and 2 from the top. Rectangle is a struct,
            // so this changes a copy and leaves the node's own bounds untouched.
            Rectangle bounds = nodeDescription.Bounds;
            bounds.Y += 2;
            bounds.Height -= 2;
            bounds.X += 3;
            bounds.Width -= 3;
            g.DrawString(text, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), bounds);
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// Unlike DrawCell, this always appends the type for enumerations, ignores
        /// IsForTableElement and uses no TypeConverter, so a value that is not a string or one of
        /// the two interfaces gives an empty string.
        /// </summary>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            string text;
            IVariableWithConversion variable;
            ITextListEnumerationInfo enumInfo;
            if ((variable = nodeDescription.Value as IVariableWithConversion) != null)
                text = variable.Variable;
            else if ((enumInfo = nodeDescription.Value as ITextListEnumerationInfo) != null)
                text = string.Format("{0}<{1}>", enumInfo.Name, enumInfo.Type.ToString());
            else
                text = nodeDescription.Value as string;
            return text ?? string.Empty;
        }
    }

    /// <summary>
    /// Same single-instance pattern as ExtendedVariableRendererFactory: the guid is ignored and the
    /// one renderer is always returned.
    /// </summary>
    internal sealed class ConversionOfVariableRendererFactory : IPropertyViewRendererFactory
    {
        private ConversionOfVariableRenderer _renderer;

        internal ConversionOfVariableRendererFactory()
        {
            _renderer = new ConversionOfVariableRenderer();
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
    }

    public class ConversionOfVariableRenderer : IPropertyViewRenderer
    {
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");
            if (nodeDescription.Value == null)
                return;
            if (g == null)
                throw new ArgumentNullException("g");

            // Only an IVariableWithConversion yields text; any other non-null value draws an empty
            // string. No inset is applied here, unlike in ExtendedVariableRenderer.
            string conversion = string.Empty;
            IVariableWithConversion variable = nodeDescription.Value as IVariableWithConversion;
            if (variable != null)
                conversion = variable.Conversion;

            Rectangle bounds = nodeDescription.Bounds;
            g.DrawString(conversion, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), bounds);
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// Returns the variable name, not the conversion that DrawCell paints. Strings are returned
        /// as they are, and anything else gives an empty string.
        /// </summary>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (nodeDescription.Value == null)
                return string.Empty;

            if (nodeDescription.Value is IVariableWithConversion)
            {
                IVariableWithConversion variable = nodeDescription.Value as IVariableWithConversion;
                if (variable != null)
                    return variable.Variable;
            }
            else if (nodeDescription.Value is string)
            {
                return nodeDescription.Value.ToString();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Abstract and holding only constants, this class acts as a container for attribute name
    /// strings.
    /// </summary>
    public abstract class VisuElemMemberAttributes
    {
        public const string Clipping = "Clipping";
        public const string DrawFrame = "DrawFrame";
        public const string ScaleType = "ScaleType";
        public const string FrameReferences = "FrameReferences";
        public const string FrameColorStructureNode = "DrawFrameColor";
        public const string FrameLineStyle = "DrawFrameStyle";
        public const string FrameLineWidth = "DrawFrameWidth";
        public const string DrawText = "DrawText";
        public const string TextHorizontalAlignment = "TextHorizontalAlignment";
        public const string TextVerticalAlignment = "TextVerticalAlignment";
        public const string OfflineTextProperties = "OfflineTextProperties";
        public const string PaintOffsetDirection = "PaintOffsetDirection";

        /// <summary>
        /// Attribute names for the parts of a font description.
        /// </summary>
        public static class FontAttributes
        {
            public const string Name = "FontName";
            public const string Height = "FontHeight";
            public const string Flags = "FontFlags";
            public const string Charset = "FontCharset";
            public const string Color = "FontColor";
        }
    }

    #region IECConverter - Helper class for clarity, included here, but perhaps in other libraries in the near future

    class IECTypeConverter
    {
        /// <summary>
        /// True for 18 elementary classes, including Bit, String and WString; every other class,
        /// such as Userdef, Pointer or Array, gives false.
        /// </summary>
        public static bool IsBaseType(TypeClass tc)
        {
            if ((tc == TypeClass.Bool) ||
                (tc == TypeClass.Byte) ||
                (tc == TypeClass.SInt) ||
                (tc == TypeClass.USInt) ||
                (tc == TypeClass.Word) ||
                (tc == TypeClass.Int) ||
                (tc == TypeClass.UInt) ||
                (tc == TypeClass.DWord) ||
                (tc == TypeClass.DInt) ||
                (tc == TypeClass.UDInt) ||
                (tc == TypeClass.LWord) ||
                (tc == TypeClass.LInt) ||
                (tc == TypeClass.ULInt) ||
                (tc == TypeClass.Real) ||
                (tc == TypeClass.LReal) ||
                (tc == TypeClass.Bit) ||
                (tc == TypeClass.String) ||
                (tc == TypeClass.WString))
                return true;
            return false;
        }

        /// <summary>
        /// Returns a zero of the CLR type that matches each class's width and sign; for example,
        /// DInt gives int 0 and UDInt gives uint 0. Bit shares byte with Byte and USInt, and
        /// classes not listed get an empty string, just like String and WString.
        /// </summary>
        public static object GetObjectFromIECType(TypeClass tc)
        {
            object retVal = null;
            switch (tc)
            {
                case TypeClass.Bool:
                    retVal = false;
                    break;
                case TypeClass.Bit:
                    retVal = (byte)0;
                    break;
                case TypeClass.Byte:
                case TypeClass.USInt:
                    retVal = (byte)0;
                    break;
                case TypeClass.SInt:
                    retVal = (sbyte)0;
                    break;
                case TypeClass.Word:
                case TypeClass.UInt:
                    retVal = (ushort)0;
                    break;
                case TypeClass.Int:
                    retVal = (short)0;
                    break;
                case TypeClass.DWord:
                case TypeClass.UDInt:
                    retVal = (uint)0;
                    break;
                case TypeClass.DInt:
                    retVal = (int)0;
                    break;
                case TypeClass.LWord:
                case TypeClass.ULInt:
                    retVal = (ulong)0;
                    break;
                case TypeClass.LInt:
                    retVal = (long)0;
                    break;
                case TypeClass.String:
                case TypeClass.WString:
                    retVal = string.Empty;
                    break;
                case TypeClass.Real:
                    retVal = (float)0;
                    break;
                case TypeClass.LReal:
                    retVal = (double)0;
                    break;
                default:
                    retVal = "";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// The starting Int is always overwritten, because every case, including the default,
        /// assigns a value. Classes not named in the switch, among them SInt, DInt, UDInt and
        /// WString, fall through to String. After the switch, Userdef, Pointer and Array are
        /// overridden to Combo.
        /// </summary>
        public static PropertyViewType GetPropertyViewTypeFromIECType(TypeClass tc)
        {
            PropertyViewType retVal = PropertyViewType.Int;

            switch (tc)
            {
                case TypeClass.Bool:
                    retVal = PropertyViewType.Bool;
                    break;
                case TypeClass.Bit:
                    retVal = PropertyViewType.Byte;
                    break;
                case TypeClass.Byte:
                    retVal = PropertyViewType.Byte;
                    break;
                case TypeClass.Word:
                    retVal = PropertyViewType.Word;
                    break;
                case TypeClass.DWord:
                    retVal = PropertyViewType.DWord;
                    break;
                case TypeClass.Int:
                    retVal = PropertyViewType.Int;
                    break;
                case TypeClass.String:
                    retVal = PropertyViewType.String;
                    break;
                case TypeClass.Real:
                    retVal = PropertyViewType.Single;
                    break;
                case TypeClass.LReal:
                    retVal = PropertyViewType.Double;
                    break;
                default:
                    retVal = PropertyViewType.String;
                    break;
            }

            if (tc == TypeClass.Userdef || tc == TypeClass.Pointer || tc == TypeClass.Array)
                retVal = PropertyViewType.Combo;

            return retVal;
        }

        /// <summary>
        /// True only for Bool, Real, String and WString; LReal and every integer class give false.
        /// </summary>
        public static bool IsDirectAssignToValueAllowed(TypeClass tc)
        {
            if (tc == TypeClass.Bool || tc == TypeClass.Real || tc == TypeClass.String || tc == TypeClass.WString)
                return true;
            
            return false;
        }

        /// <summary>
        /// True for twelve classes: the eight signed and unsigned integers plus Byte, Word, DWord
        /// and LWord. Bit and Bool are not counted.
        /// </summary>
        public static bool IsIntType(TypeClass tc)
        {
            if (tc == TypeClass.SInt
                || tc == TypeClass.Int
                || tc == TypeClass.DInt
                || tc == TypeClass.LInt
                || tc == TypeClass.USInt
                || tc == TypeClass.UInt
                || tc == TypeClass.UDInt
                || tc == TypeClass.ULInt
                || tc == TypeClass.Byte
                || tc == TypeClass.Word
                || tc == TypeClass.DWord
                || tc == TypeClass.LWord)
                return true;
            return false;
        }
    }
    #endregion
}
