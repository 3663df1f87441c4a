using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The TypeGuid is how the factory is found; changing it breaks lookups.
	/// </summary>
	[TypeGuidAttribute( "{5301F5EF-C052-42E0-B633-19A8F5B09064}" )]
	sealed class NamedStyleElementFactory : INamedStyleElementFactory
	{
		#region INamedStyleElementFactory implementation

		/// <summary>
		/// Creates an instance of a INamedStyleColor interface
		/// </summary>
		/// <param name="c">The color for this incance</param>
		/// <param name="stCanonicalName">The canonical name for this instance</param>
		/// <returns>The create instance</returns>
		public INamedStyleColor CreateColorInstance(System.Drawing.Color c, string stCanonicalName)
		{
			// The canonical name is passed along with the colour so the style entry can be found
			// by name instead of by its RGB value.
			return new NamedStyleColor( c, stCanonicalName );
		}

		/// <summary>
		/// Creates an instance of a INamedStyleFont interface
		/// </summary>
		/// <param name="stStyleEntryName">For this style entry name the font must be created</param>
		/// <param name="stFontName">The font's name</param>
		/// <param name="iFontSize">The font's size</param>
		/// <param name="fontStyle">The font's style bits</param>
		/// <param name="color">the font's color. Can be a <paramref name="INamedStyleColor"/>, or a <see cref="System.Drawing.Color"/></param>
		/// <returns>The created instance</returns>
		public INamedStyleFont CreateFontInstance(String stStyleEntryName, string stFontName, int iFontSize, System.Drawing.FontStyle fontStyle, object color)
		{
			// The colour may be a named style colour or a plain Color, so it is passed through as
			// an object.
			return new NamedStyleFont( stStyleEntryName, stFontName, iFontSize, fontStyle, color );
		}
		#endregion
	}
}
