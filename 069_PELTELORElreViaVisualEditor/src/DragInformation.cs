// Written from its callers in the visual editor (VisualEditor.MouseHandling.cs, VisualEditor.PaintingAndZoom.cs,
// the event queue): where a drag started, how far the dragged elements have been moved so far, and
// the rubber-band rectangle of an area selection.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal class DragInformation
	{
		private Point _ptCurrent;

		/// <summary>The drag of the selected elements.</summary>
		public DragType ObjectDrag { get; set; }

		/// <summary>The drag of a selection rectangle.</summary>
		public DragType AreaDrag { get; set; }

		/// <summary>Where the mouse went down.</summary>
		public int XStart { get; private set; }
		public int YStart { get; private set; }

		/// <summary>Where the dragged elements have been moved to so far.</summary>
		public int XDrag { get; private set; }
		public int YDrag { get; private set; }

		public bool DuringDragOperation => ObjectDrag != DragType.NONE || AreaDrag != DragType.NONE;

		/// <summary>The selection rectangle from the start point to the mouse, whichever way it was drawn.</summary>
		public Rectangle SelectionRect => Rectangle.FromLTRB(Math.Min(XStart, _ptCurrent.X), Math.Min(YStart, _ptCurrent.Y),
			Math.Max(XStart, _ptCurrent.X), Math.Max(YStart, _ptCurrent.Y));

		public void StartDrag(int x, int y)
		{
			Start(x, y);
			ObjectDrag = DragType.START;
		}

		public void StartAreaDrag(int x, int y)
		{
			Start(x, y);
			AreaDrag = DragType.START;
		}

		public void IncrementObjectDrag(int dx, int dy)
		{
			XDrag += dx;
			YDrag += dy;
		}

		public void StartMoveAreaDrag(int x, int y)
		{
			AreaDrag = DragType.MOVE;
			_ptCurrent = new Point(x, y);
		}

		public void MoveAreaDrag(int x, int y) => _ptCurrent = new Point(x, y);

		public void FinishAreaDrag(int x, int y) => _ptCurrent = new Point(x, y);

		public void ResetDrag()
		{
			ObjectDrag = DragType.NONE;
			AreaDrag = DragType.NONE;
		}

		/// <summary>Draws the selection rectangle while an area is dragged: the black pen under the dotted white one.</summary>
		public void DrawSelectionRectangleIfNecessary(Graphics grfx, Pen penBlack, Pen penWhite)
		{
			if (AreaDrag != DragType.MOVE)
				return;
			Rectangle rc = SelectionRect;
			grfx.DrawRectangle(penBlack, rc);
			grfx.DrawRectangle(penWhite, rc);
		}

		private void Start(int x, int y)
		{
			XStart = XDrag = x;
			YStart = YDrag = y;
			_ptCurrent = new Point(x, y);
		}
	}
}
