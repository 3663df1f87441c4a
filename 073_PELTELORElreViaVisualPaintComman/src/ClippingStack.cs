using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>The clip regions that ClipRectCommand pushed and UnClipRectCommand pops again.</summary>
	public class ClippingStack
	{
		private readonly Stack<Region> _regions = new Stack<Region>();

		public void Push(Region region)
		{
			_regions.Push(region);
		}

		public Region Pop()
		{
			return _regions.Pop();
		}
	}
}
