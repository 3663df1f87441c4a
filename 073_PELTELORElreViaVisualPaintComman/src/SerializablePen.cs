using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>A pen as a paint command stores it.</summary>
	public class SerializablePen
	{
		public SerializablePen(Pen pen)
		{
			LoadedPen = pen;
		}

		public Pen LoadedPen { get; set; }
	}
}
