using System;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Extends FontDescription with a canonical name and a localized name for style-based fonts.
	/// </summary>
	[TypeGuid("{9E842EB2-1463-4af2-B605-4FBB17044F94}")]
	[StorageVersion("3.4.4.0")]
	[DebuggerDisplay("NamedStyleFontBase {_stCanonicalName}, {_stFontName}, {_iFontSize}")]
	public class NamedStyleFont : FontDescription, INamedStyleFont2, INamedStyleFont, INamedStyleObject, INamedFontDescription2, INamedFontDescription, IFontDescription
	{
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("CanonicalName")]
		[StorageVersion("3.4.4.0")]
		protected string _stCanonicalName;

		string _stLocalizedName;

		#region constructors
		public NamedStyleFont()
		{
		}

		/// <summary>
		/// Without a colour, the font defaults to explicit black.
		/// </summary>
		public NamedStyleFont(IVisualizationStyleEntry fontEntry) : this(fontEntry, System.Drawing.Color.Black)
		{
		}

		public NamedStyleFont(IVisualizationStyleEntry fontEntry, object color)
		{
			if (fontEntry == null)
				throw new ArgumentNullException("fontEntry");

			if (fontEntry.Type != VisualizationStyleEntryType.Font)
				throw new ArgumentException("Unexpected type of style entry", "fontEntry");

			IVisualizationStyleFont styleFont = (IVisualizationStyleFont)fontEntry.Value;
			Initialize(styleFont.Name, styleFont.Size, styleFont.Style, color, 0, 0);
			// The name fields are set after Initialize, which does not touch them.
			_stCanonicalName = fontEntry.Key;
			_stLocalizedName = fontEntry.LocalizedKey;
		}

		public NamedStyleFont(INamedFontDescription template, object color)
		{
			if (template == null)
				throw new ArgumentNullException("template");

			Initialize(template.Name, template.Size, template.Style, color, 0, 0);
			_stCanonicalName = template.Identifier;
			_stLocalizedName = template.LocalizedName;
		}
		
		/// <summary>
		/// Internal constructor used by <see cref="ProjectVisualizationStyleManager"/>
		/// </summary>
		/// <param name="stStyleEntryName">Name of style entry</param>
		public NamedStyleFont(string stStyleEntryName, string stFontName, int iFontSize, FontStyle fontStyle, object color)
		{
			if (stStyleEntryName == null)
				throw new ArgumentNullException("stStyleEntryName");

			Initialize(stFontName, iFontSize, fontStyle, color, 0, 0);
			_stCanonicalName = stStyleEntryName;
			_stLocalizedName = stStyleEntryName;
		}
		#endregion

		#region INamedStyleFont

		/// <summary>
		/// Returns something unique (e.g. a file-relativ path for styles.
		/// </summary>
		public string CanonicalName
		{
			get
			{
				return this._stCanonicalName;
			}
		}

		/// <summary>
		/// Returns a color that should be used if a NamedFont could not be resolved (e.g. via a style).
		/// </summary>
		public object FallbackValue
		{
			get
			{
				// The font itself is the fallback, since it already carries name, size, style and
				// colour.
				return this;
			}
		}
		#endregion

		#region INamedFontDescription

		public object FontColor
		{
			get
			{
				// Returns the stored colour as sorted by the setter; an unrecognised colour
				// argument has become black.
				return Color; //Color is different from the constructor parameter color
			}
		}
	
		public void SetFontColor(object objColor)
		{
			Color = objColor;
		}

		#endregion

		#region INamedStyleFont2 Members

		/// <summary>
		/// No null check: a null entry or a non-font value throws here. A null colour resets to
		/// black.
		/// </summary>
		public void Initialize(IVisualizationStyleEntry fontEntry, object color = null)
		{
			IVisualizationStyleFont styleFont = (IVisualizationStyleFont)fontEntry.Value;
			Initialize(styleFont.Name, styleFont.Size, styleFont.Style, color, 0, 0);
			_stCanonicalName = fontEntry.Key;
			_stLocalizedName = fontEntry.LocalizedKey;
		}

		#endregion

		#region IFontDescription2 Members

		public new void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize)
		{
			base.SetFontProperties(stFontName, fontstyle, iFontSize);
			// A font built with the parameterless constructor gets an empty name here, so
			// CanonicalName is never null after this call.
			if (_stCanonicalName == null)
				_stCanonicalName = string.Empty;
		}

		#endregion

		#region INamedStyleFont2/3 Members

		public void SetIdentifier(string stIdentifier)
		{
			this._stCanonicalName = stIdentifier; 
		}

		#endregion

		#region INamedFontDescription

		/// <summary>
		/// The string used to reference the font (e.g. a file path relative to a base directory)
		/// </summary>
		public new string Identifier
		{
			get { return CanonicalName; }
		}

		/// <summary>
		/// Localized name used (e.g. shown) in the UI.
		/// </summary>
		public new string LocalizedName
		{
			get 
			{ 
				// Falls back to the canonical name when no localized name was given, such as after
				// deserialization or the parameterless constructor.
				if (_stLocalizedName == null)
					return _stCanonicalName;
				return _stLocalizedName;
			}
		}

		#endregion
	}
}
