using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>A font as a paint command stores it.</summary>
	public class SerializableFont
	{
		public SerializableFont(Font font)
		{
			LoadedFont = font;
		}

		public Font LoadedFont { get; set; }
	}
}
