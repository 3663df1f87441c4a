using System.Drawing;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>What the paint commands keep between commands of one renderer (its Data).</summary>
	public class VisuStateData
	{
		public ClippingStack ClippingStack { get; } = new ClippingStack();

		public Rectangle PreviousTooltipRect { get; set; }

		/// <summary>The renderer's state, created there when it has none yet.</summary>
		public static VisuStateData AssureAvailable(IVisualEditorRenderer rend)
		{
			if (!(rend.Data is VisuStateData))
				rend.Data = new VisuStateData();
			return (VisuStateData)rend.Data;
		}

		/// <summary>The state a command before this one left.</summary>
		public static VisuStateData FromExisting(object data)
		{
			return (VisuStateData)data;
		}
	}
}
