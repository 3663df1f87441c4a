using System;
using System.Drawing;
using _3S.ElreVia.VisualElem;

namespace VisuUtilities
{
	/// <summary>
	/// A font as a frame passes it to the visualization it shows: name, size, style and color (ARGB), taken from a font
	/// description or from the members of a font structure that carry the font attributes.
	/// </summary>
	public class FontParameterStructure
	{
		public FontParameterStructure(IFontDescription font, bool bNamedColorsAsFallback)
		{
			if (font == null)
				throw new ArgumentNullException("font");
			Name = font.Name;
			Size = font.Size;
			Style = font.Style;
			Color = ToArgb(font.Color);
		}

		/// <summary>The font of the structure's members; what they do not give comes from a new font description.</summary>
		public FontParameterStructure(IStructuredTypeNode node, Func<IFontDescription> createFontDescription, bool bNamedColorsAsFallback)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			IFontDescription defaults = createFontDescription?.Invoke();
			Name = (string)Member(node, "FontName") ?? defaults?.Name ?? string.Empty;
			Size = Convert.ToInt32(Member(node, "FontHeight") ?? defaults?.Size ?? 0);
			Style = (FontStyle)Convert.ToInt32(Member(node, "FontFlags") ?? (int)(defaults?.Style ?? FontStyle.Regular));
			Color = ToArgb(Member(node, "FontColor") ?? defaults?.Color);
		}

		public string Name { get; }

		public int Size { get; }

		public FontStyle Style { get; }

		public uint Color { get; }

		private static object Member(ITypeNode node, string stAttribute)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode child = node.GetChild(i);
				if (child is IBasicTypeNode basic && child.Attributes != null && child.Attributes.HasAttribute(stAttribute))
					return basic.Value;
			}
			return null;
		}

		private static uint ToArgb(object color)
		{
			if (color is Color c)
				return (uint)c.ToArgb();
			if (color is INamedStyleColor named)
				return (uint)named.OriginalColor.ToArgb();
			return color == null ? 0xFF000000u : Convert.ToUInt32(color);
		}
	}
}
