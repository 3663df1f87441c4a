using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>A brush as a paint command stores it.</summary>
	public class SerializableBrush
	{
		public SerializableBrush(Brush brush)
		{
			LoadedBrush = brush;
		}

		public Brush LoadedBrush { get; set; }
	}
}
