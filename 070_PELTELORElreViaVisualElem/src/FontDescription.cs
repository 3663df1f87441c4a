/*
 * Describes a font for visual elements: a name, an integer size, a style, extra style flags, a
 * script number, a display name and a colour. The colour is either a named style colour or an
 * explicit ARGB colour. The constructors lead into Initialize, which rejects a null name and adds
 * the extra Italic flag to the regular style. The copy constructors first read optional data
 * through whichever interfaces the source implements. The Color property decides between the two
 * colour fields, and int and ushort wrapper properties let the attribute-driven serializer store
 * the enum and Color values.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{896A5E54-96C3-433b-96D2-4F1442FEF591}")]
	[StorageVersion("3.4.4.0")]
	[DebuggerDisplay("FontDescription: {_stFontName}, {_iFontSize}")]
	public class FontDescription : GenericObject2, IFontDescription4, IFontDescription3, IFontDescription2, IFontDescription, IAdditionalFontStyle, IScriptIdentification
	{
		#region definition
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontName")]
		[StorageVersion("3.4.4.0")]
		protected string _stFontName;

		/// <summary>
		/// Has no storage attributes of its own; it is stored and restored through
		/// SerializeFontStyle.
		/// </summary>
		protected FontStyle _fontStyle;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontSize")]
		[StorageVersion("3.4.4.0")]
		protected int _iFontSize;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("ScriptIdentification")]
		[StorageVersion("3.5.13.0")]
		[StorageDefaultValue(0)]
		protected int _iScriptIdentification;
		
		/// <summary>
		/// Kept apart from _iFontSize: Initialize and SetFontProperties never write it, so it
		/// changes only through DoubleFontSize or deserialization.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("DoubleFontSize")]
		[StorageVersion("3.5.11.10")]
		[StorageDefaultValue(0.0)]
		protected double _dFontSize;

		/// <summary>
		/// Stored through SerializeAdditionalFontStyle, not directly.
		/// </summary>
		protected FontStyleFlags _additionalFontStyle;

		//either this or _color must be set
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("NamedColor")]
		[StorageVersion("3.4.4.0")]
		protected NamedStyleColor _NamedColor;

		//either this or _NamedColor must be set
		Color _Color = DEFAULT_EXPLICITCOLOR;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("FontStyle")]
		[StorageVersion("3.4.4.0")]
		protected int SerializeFontStyle
		{
			get
			{
				return (int)this._fontStyle;
			}
			set
			{
				this._fontStyle = (FontStyle)value;
			}
		}


		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("AdditionalFontStyle")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue((ushort)0)]
		protected ushort SerializeAdditionalFontStyle
		{
			get
			{
				// Only the low 16 bits of the flags survive the cast to ushort, and only those
				// come back on load.
				return (ushort)(int)this._additionalFontStyle;
			}
			set
			{
				this._additionalFontStyle = (FontStyleFlags)value;
			}
		}

		/// <summary>
		/// Only the ARGB value is stored, so a colour's known name is not kept; FromArgb rebuilds a
		/// colour with the same channels on load.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("ExplicitColor")]
		[StorageVersion("3.4.4.0")]
		protected int SerializeColor
		{
			get
			{
				return this._Color.ToArgb();
			}
			set
			{
				this._Color = System.Drawing.Color.FromArgb(value);
			}
		}

		/// <summary>
		/// Name for UI
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("DisplayName")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue("")]
		protected string _displayName = "";

		#endregion

		#region constructors

		public FontDescription()
			: base()
		{
		}

		/// <summary>
		/// Intitiaziletion code
		/// </summary>
		public FontDescription(string stFontName, int iSize, FontStyle style, Color color, FontStyleFlags additionalFontStyle, int iScriptIdentification)
		{
			this.Initialize(stFontName, iSize, style, color, additionalFontStyle, iScriptIdentification);
		}

		public FontDescription(IFontDescription fontDesc)
		{
			// Defaults used when the source lacks the optional interfaces: no extra style flags
			// and script 0.
			FontStyleFlags additionalFontStyle = 0;
			int iScriptIdentification = 0;

			if (fontDesc is IAdditionalFontStyle)
				additionalFontStyle = ((IAdditionalFontStyle)fontDesc).AdditionalFontStyle;

			if (fontDesc is IScriptIdentification)
				iScriptIdentification = ((IScriptIdentification)fontDesc).ScriptIdentification;

			// DisplayName is copied here because Initialize does not touch it.
			if (fontDesc is IFontDescription4)
				this.DisplayName = ((IFontDescription4)fontDesc).DisplayName;

			// The colour goes through the Color setter, so a NamedStyleColor stays named and an
			// explicit Color stays explicit.
			Initialize(fontDesc.Name, fontDesc.Size, fontDesc.Style, fontDesc.Color, additionalFontStyle, iScriptIdentification);
		}

		public FontDescription(IFontDescription template, object newColor)
		{
			FontStyleFlags additionalFontStyle=0;
			int iScriptIdentification = 0;

			if (template is IAdditionalFontStyle)
				additionalFontStyle = ((IAdditionalFontStyle)template).AdditionalFontStyle;

			if (template is IScriptIdentification)
				iScriptIdentification = ((IScriptIdentification)template).ScriptIdentification;

			if (template is IFontDescription4)
				this.DisplayName = ((IFontDescription4)template).DisplayName;
			
			// newColor replaces the template's colour; a value that is neither a Color nor a
			// NamedStyleColor, null included, gives black.
			Initialize(template.Name, template.Size, template.Style, newColor, additionalFontStyle, iScriptIdentification);
		}

		#endregion

		#region defaults

		/// <summary>
		/// Get a font description object that er
		/// </summary>
		public static FontDescription DefaultFont
		{
			get
			{
				// Builds a new instance on every access, so a caller can change the result without
				// affecting other users.
				return new FontDescription("Arial", 12, FontStyle.Regular, System.Drawing.Color.Black, 0, 0);
			}
		}
		#endregion

		#region internals

		protected void Initialize(string stFontName, int iSize, FontStyle style, object color, FontStyleFlags additionalFontStyle, int iScriptIdentification)
		{
			// A null name is rejected before any field is written, so the object stays as it was.
			if (stFontName == null)
				throw new ArgumentNullException("stFontName");

			this._stFontName = stFontName;
			this._iFontSize = iSize;
			this._fontStyle = style;
			this.Color = color;
			this._additionalFontStyle = additionalFontStyle;
			// Example: style Bold with additionalFontStyle containing Italic gives _fontStyle
			// Bold|Italic, and the Italic flag is also kept in _additionalFontStyle.
			if ((additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
				_fontStyle |= FontStyle.Italic;
			this._iScriptIdentification = iScriptIdentification;
		}

		#endregion

		#region IFontDescription3 Members

		public string Name
		{
			get { return _stFontName; }
		}

		public FontStyle Style
		{
			get { return _fontStyle; }
		}

		public int Size
		{
			get { return _iFontSize; }
		}

		public object Color
		{
			get 
			{ 
				// A named colour takes priority; _Color may still hold an older explicit value
				// behind it.
				if(this._NamedColor != null)
					return this._NamedColor;

				return this._Color;
			}

			internal set 
			{
				if(value is Color )
				{
					this._NamedColor = null;
					this._Color = (Color)value;
				}
				else if(value is NamedStyleColor )
				{
					// The explicit colour is left as it was, so it shows again if the named colour
					// is later cleared by assigning a Color.
					this._NamedColor = (NamedStyleColor)value;
				}
				else
				{
					// Any other value, null included, clears the named colour and resets the
					// explicit one to black.
					this._NamedColor = null;
					this._Color = DEFAULT_EXPLICITCOLOR;
				}
			}
		}

		#endregion 

		#region IFontDescription2 Members

		public void SetColor(object objColor)
		{
			this.Color = objColor;
		}

		/// <summary>
		/// Unlike Initialize, this does not add the Italic flag, and it keeps the colour, extra
		/// flags, script number, display name and double size.
		/// </summary>
		public void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize)
		{
			if (stFontName == null)
				throw new ArgumentNullException("stFontName");

			this._stFontName = stFontName;
			_fontStyle = fontstyle;
			_iFontSize = iFontSize;
		}

		#endregion

		#region IFontDescription3 Members

		public double DoubleFontSize
		{
			get
			{
				return this._dFontSize;
			}
			set
			{
				this._dFontSize = value;
			}
		}

		public PELTELOR.ElreVia.VisualPaintCommands.FontStyleFlags AdditionalFontStyle
		{
			get
			{
				return this._additionalFontStyle;
			}
			set
			{
				this._additionalFontStyle = value;
			}
		}

		public int ScriptIdentification
		{
			get
			{
				return this._iScriptIdentification;
			}
			set
			{
				this._iScriptIdentification = value;
			}
		}

		#endregion

		#region IFontDescription4 Members

		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				this._displayName = value;
			}
		}

		#endregion

		#region ToString
		/// <summary>
		/// Return font information as string.
		/// </summary>
		public override string ToString()
		{
			// Color formats through its own ToString, so a named colour prints its canonical name
			// and colour.
			return string.Format("{0}, {1}, {2}, {3}", Name, Style, Size, Color);
		}
		#endregion

		/// <summary>
		/// Used by the _Color field initializer and by the fallback branch of the Color setter.
		/// </summary>
		private static readonly Color DEFAULT_EXPLICITCOLOR = System.Drawing.Color.Black;
	}

}
