/*
 * Lists the kinds of color value conversion, numbered 1 to 8, so a zero default matches none of
 * them.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
#region Using directives
#endregion

	public enum ColorValueTypes
	{
		IntAsColor = 1,
		ColorAsColor = 2,
		NamedStyleColorAsColor = 3,
		NamedStyleFontColorAsInt = 4,
		NamedStyleFontColorAsColor = 5,
		NamedStyleFontColorAsNamedStyleColor = 6,
		NamedStyleFontColorAsColorFontView = 7,
		ColorAsNamedColor = 8
	}

}
