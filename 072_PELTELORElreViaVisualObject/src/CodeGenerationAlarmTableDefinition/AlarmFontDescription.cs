using System.Collections.Generic;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	/// <summary>
	/// A font an alarm table writes its texts with (name, height in pixels, style flags), or a named font of the styles.
	/// Fonts are equal when name, size and style are, so the table lists each once.
	/// </summary>
	internal sealed class AlarmFontDescription
	{
		internal AlarmFontDescription(string stName, float fSize, int iStyle)
		{
			Name = stName;
			Size = fSize;
			Style = iStyle;
		}

		internal AlarmFontDescription(INamedFontDescription styleFont)
			: this(styleFont.Name, styleFont.Size, Utilities.ConvertFontStyle(styleFont))
		{
			StyleFont = styleFont;
		}

		internal string Name { get; }

		internal float Size { get; }

		internal int Style { get; }

		/// <summary>The named font of the styles this font stands for; null for a plain font.</summary>
		internal INamedFontDescription StyleFont { get; }

		public override bool Equals(object obj) =>
			obj is AlarmFontDescription other && Name == other.Name && Size == other.Size && Style == other.Style
			&& StyleFont?.Identifier == other.StyleFont?.Identifier;

		public override int GetHashCode() => (Name ?? string.Empty).GetHashCode() ^ Size.GetHashCode() ^ Style;
	}

	/// <summary>Orders fonts by name, then size, then style.</summary>
	internal sealed class AlarmFontDescriptionComparer : IComparer<AlarmFontDescription>
	{
		internal static readonly AlarmFontDescriptionComparer Instance = new AlarmFontDescriptionComparer();

		public int Compare(AlarmFontDescription x, AlarmFontDescription y)
		{
			int iResult = string.CompareOrdinal(x.Name, y.Name);
			if (iResult == 0)
				iResult = x.Size.CompareTo(y.Size);
			if (iResult == 0)
				iResult = x.Style.CompareTo(y.Style);
			return iResult;
		}
	}
}
