/*
 * Decodes a clip rectangle from the command stream and, when executed, narrows the current
 * clipping region of the Graphics to that rectangle. Before narrowing, it pushes the previous
 * region onto the clipping stack in the renderer's state data. UnClipRectCommand pops that stack
 * to restore the region, so each clip must be matched by one unclip, in nested order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for ClipRectCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{1D504091-9CDF-41CD-AB95-84AE8F924AB6}")]
	public class ClipRectCommand : RectangleCommandBase
	{
		public ClipRectCommand() : base()
		{
		}

		public ClipRectCommand(ReadHelper rh) : base()
		{
			short wLeft   = rh.ReadShort();
			int iTop    = rh.ReadShort();
			int iRight  = rh.ReadShort();
			int iBottom = rh.ReadShort();
			Rectangle RectToSet = GetRectangle(wLeft, iTop, iRight, iBottom);
			// GetRectangle builds the rectangle, and then width and height each grow by one.
			// UnClipRectCommand decodes its rectangle the same way.
			RectToSet.Width += 1;
			RectToSet.Height += 1;
			Rectangle = RectToSet;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// The stored rectangle is passed through the renderer's transformation before use, so
			// clipping follows the renderer's coordinate mapping.
			Rectangle rect = TransformedRectangle(rend);
			VisuStateData data = VisuStateData.AssureAvailable(rend);
			// The push has to come before IntersectClip. Otherwise the matching UnClipRectCommand
			// would pop a region that was saved by an outer clip, or by none.
			data.ClippingStack.Push(g.Clip);	//remember current region
			g.IntersectClip(rect);	//Aktuelle Cliprect als Schnittmenge mi dem neuen
			//setzen
		}

		public override string ToString()
		{
			return string.Format("ClipRectCommand:\n\t{0}", base.ToString());
		}
	}
}
