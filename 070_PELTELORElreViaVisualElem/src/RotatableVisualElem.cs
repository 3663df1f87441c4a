using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem
	{
		/// <summary>
		/// The element that <see cref="GenericVisualElem"/> hands its editing to (hit test, move,
		/// resize, stretch, rotation, selection painting). Its position is the element's values
		/// <see cref="VisualElemMember.POSITION_X"/> … <see cref="VisualElemMember.HEIGHT"/>, its
		/// rotation <see cref="VisualElemMember.ANGLE"/> (degrees, clockwise) about
		/// <see cref="VisualElemMember.CENTER_X"/>/<see cref="VisualElemMember.CENTER_Y"/>.
		/// Its modify points: 0 top left, 1 top, 2 top right, 3 right, 4 bottom right, 5 bottom,
		/// 6 bottom left, 7 left; -1 none.
		/// </summary>
		internal abstract class RotatableVisualElem
		{
			/// <summary>Half the size of a modify point's handle, in pixels.</summary>
			internal const int HANDLE = 3;

			internal enum DragState { notresizingelment, resizing, creating }

			protected readonly GenericVisualElem _owner;

			protected readonly IVisualElemMemberList _memberList;

			protected DragState _dsDragState = DragState.notresizingelment;

			private PositionInfoRotatable _positionAtDragStart;

			protected RotatableVisualElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
			{
				_owner = owner;
				_memberList = memberList;
				if (bInit)
					UpdateRectCenter();
			}

			internal bool Selected { get; set; }

			internal int TheModifyPoint { get; set; } = -1;

			private IVisualElem[] _nestedElements;

			/// <summary>A group's elements; each knows the group as its parent.</summary>
			internal IVisualElem[] NestedElements
			{
				get { return _nestedElements; }
				set
				{
					foreach (GenericVisualElem nested in (_nestedElements ?? new IVisualElem[0]).OfType<GenericVisualElem>())
						nested.NestedElementParent = null;
					_nestedElements = value;
					foreach (GenericVisualElem nested in (value ?? new IVisualElem[0]).OfType<GenericVisualElem>())
						nested.NestedElementParent = _owner;
				}
			}

			internal virtual Guid OwningObjectGuid
			{
				get { return _owner.OwningObjectGuid; }
				set { }
			}

			/// <summary>Whether the element is painted again while its rectangle is being edited.</summary>
			protected virtual bool RepaintDuringRectangleEdit
			{
				get { return true; }
			}

			#region values

			protected int GetInt(string stPath)
			{
				object value = _owner.GetVisualElemMember(stPath)?.Value;
				return value == null ? 0 : Convert.ToInt32(value);
			}

			protected void SetInt(string stPath, int nValue)
			{
				_owner.GetVisualElemMember(stPath, true, nValue).Value = nValue;
			}

			internal int Angle
			{
				get { return GetInt(VisualElemMember.ANGLE); }
				set { SetInt(VisualElemMember.ANGLE, value); }
			}

			internal Point Center
			{
				get { return new Point(GetInt(VisualElemMember.CENTER_X), GetInt(VisualElemMember.CENTER_Y)); }
				set
				{
					SetInt(VisualElemMember.CENTER_X, value.X);
					SetInt(VisualElemMember.CENTER_Y, value.Y);
				}
			}

			#endregion

			#region geometry

			/// <summary>The element's rectangle; normalized, with a positive width and height.</summary>
			internal abstract Rectangle GetRect(bool bOriginal, bool bNormalize);

			internal Rectangle GetRect()
			{
				return GetRect(true, true);
			}

			internal abstract void SetRect(int x, int y, int width, int height);

			/// <summary>The centre of rotation is the rectangle's centre.</summary>
			internal void UpdateRectCenter()
			{
				Rectangle r = GetRect(true, true);
				Center = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
			}

			/// <summary>A point turned by the element's angle about its centre (-1: turned back).</summary>
			protected Point Rotate(Point pt, int nDirection)
			{
				int angle = Angle;
				if (angle % 360 == 0)
					return pt;
				double rad = nDirection * angle * Math.PI / 180.0;
				Point c = Center;
				double dx = pt.X - c.X, dy = pt.Y - c.Y;
				return new Point(
					(int)Math.Round(c.X + dx * Math.Cos(rad) - dy * Math.Sin(rad)),
					(int)Math.Round(c.Y + dx * Math.Sin(rad) + dy * Math.Cos(rad)));
			}

			/// <summary>The smallest upright rectangle around the turned element.</summary>
			internal Rectangle GetSurroundingRect()
			{
				Rectangle r = GetRect(true, true);
				Point[] corners = { Rotate(new Point(r.Left, r.Top), 1), Rotate(new Point(r.Right, r.Top), 1), Rotate(new Point(r.Right, r.Bottom), 1), Rotate(new Point(r.Left, r.Bottom), 1) };
				int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
				foreach (Point p in corners)
				{
					left = Math.Min(left, p.X);
					top = Math.Min(top, p.Y);
					right = Math.Max(right, p.X);
					bottom = Math.Max(bottom, p.Y);
				}
				return Rectangle.FromLTRB(left, top, right, bottom);
			}

			internal void Offset(int xOffset, int yOffset)
			{
				Rectangle r = GetRect(true, false);
				Point c = Center;
				SetRect(r.X + xOffset, r.Y + yOffset, r.Width, r.Height);
				Center = new Point(c.X + xOffset, c.Y + yOffset);
			}

			/// <summary>Scales the size by the factors, the position kept (the element's own coordinates); a mirror turns the width (height) negative.</summary>
			internal void StretchElem(double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
			{
				Rectangle r = GetRect(true, false);
				int width = (int)Math.Round(r.Width * xFactor);
				int height = (int)Math.Round(r.Height * yFactor);
				SetRect(r.X, r.Y, bForceMirrorX ? -width : width, bForceMirrorY ? -height : height);
				UpdateRectCenter();
			}

			/// <summary>Where the element is now: its rectangle (as stored, a mirrored one with its sign) and angle.</summary>
			internal virtual PositionInfoRotatable CreatePositionInfo()
			{
				return new PositionInfoRotatable { Bounds = GetRect(true, false), Angle = Angle };
			}

			internal virtual void SetPositionInfo(PositionInfoRotatable position)
			{
				SetRect(position.Bounds.X, position.Bounds.Y, position.Bounds.Width, position.Bounds.Height);
				Angle = position.Angle;
				UpdateRectCenter();
			}

			/// <summary>The modify points of the (normalized) rectangle, as the element turned shows them.</summary>
			protected Point[] ModifyPoints()
			{
				Rectangle r = GetRect(true, true);
				int cx = r.Left + r.Width / 2, cy = r.Top + r.Height / 2;
				Point[] pts =
				{
					new Point(r.Left, r.Top), new Point(cx, r.Top), new Point(r.Right, r.Top), new Point(r.Right, cy),
					new Point(r.Right, r.Bottom), new Point(cx, r.Bottom), new Point(r.Left, r.Bottom), new Point(r.Left, cy),
				};
				for (int i = 0; i < pts.Length; i++)
					pts[i] = Rotate(pts[i], 1);
				return pts;
			}

			protected int ModifyPointAt(int x, int y)
			{
				Point[] pts = ModifyPoints();
				for (int i = 0; i < pts.Length; i++)
				{
					if (Math.Abs(pts[i].X - x) <= HANDLE && Math.Abs(pts[i].Y - y) <= HANDLE)
						return i;
				}
				return -1;
			}

			internal void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
			{
				nModifyPoint = TheModifyPoint;
				pElemPoint = nModifyPoint >= 0 ? ModifyPoints()[nModifyPoint] : Point.Empty;
			}

			/// <summary>
			/// Moves a modify point: by the offset from where the edit started (<see cref="ModifyPointAction.ModifyPointPoint"/>,
			/// <see cref="ModifyPointAction.Size"/>) or from where it is now (<see cref="ModifyPointAction.PointAsOffset"/>);
			/// turns the element by the offset's first value (<see cref="ModifyPointAction.Rotate"/>) or to it
			/// (<see cref="ModifyPointAction.RotateAbsolute"/>); <see cref="ModifyPointAction.UpdateEnd"/> ends the edit.
			/// </summary>
			internal void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction action)
			{
				switch (action)
				{
					case ModifyPointAction.Rotate:
						Angle = (Angle + xOffset) % 360;
						return;
					case ModifyPointAction.RotateAbsolute:
						Angle = xOffset % 360;
						return;
					case ModifyPointAction.UpdateEnd:
					case ModifyPointAction.EndAndIgnoreKeys:
						_dsDragState = DragState.notresizingelment;
						_positionAtDragStart = null;
						UpdateRectCenter();
						return;
				}
				if (nModifyPoint < 0 || nModifyPoint > 7)
					return;
				TheModifyPoint = nModifyPoint;
				if (_positionAtDragStart == null || action == ModifyPointAction.PointAsOffset)
					_positionAtDragStart = new PositionInfoRotatable { Bounds = GetRect(true, true), Angle = Angle };
				_dsDragState = DragState.resizing;
				Rectangle r = _positionAtDragStart.Bounds;
				int left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
				if (nModifyPoint == 0 || nModifyPoint == 6 || nModifyPoint == 7) left += xOffset;
				if (nModifyPoint >= 2 && nModifyPoint <= 4) right += xOffset;
				if (nModifyPoint <= 2) top += yOffset;
				if (nModifyPoint >= 4 && nModifyPoint <= 6) bottom += yOffset;
				SetRect(Math.Min(left, right), Math.Min(top, bottom), Math.Abs(right - left), Math.Abs(bottom - top));
				_owner.OnElementChanged(true);
				if (action == ModifyPointAction.PointAsOffset)
					_positionAtDragStart = null;
			}

			#endregion

			#region hit test

			/// <summary>Inside the element (the point turned back by its angle).</summary>
			internal virtual bool IsClicked(int x, int y)
			{
				Rectangle r = GetRect(true, true);
				r.Inflate(1, 1);
				return r.Contains(Rotate(new Point(x, y), -1));
			}

			/// <summary>On one of the selected element's modify points; it becomes the one modified.</summary>
			public virtual bool IsClickedToModify(int x, int y)
			{
				if (!Selected)
					return false;
				int n = ModifyPointAt(x, y);
				if (n < 0)
					return false;
				TheModifyPoint = n;
				return true;
			}

			/// <summary>Inside an element that has a text: its rectangle is where its text is edited.</summary>
			internal bool IsClickedToEdit(int x, int y, ref Rectangle rect)
			{
				if (!_owner.SupportsText() || !IsClicked(x, y))
					return false;
				rect = GetRect(true, true);
				return true;
			}

			public virtual Cursor GetCursor(int x, int y, ref CursorState csState)
			{
				if (Selected)
				{
					int n = ModifyPointAt(x, y);
					if (n >= 0)
					{
						csState = CursorState.Resize;
						return n % 4 == 0 ? Cursors.SizeNWSE : n % 4 == 2 ? Cursors.SizeNESW : n % 4 == 1 ? Cursors.SizeNS : Cursors.SizeWE;
					}
				}
				if (IsClicked(x, y))
				{
					csState = CursorState.Move;
					return Cursors.SizeAll;
				}
				csState = CursorState.Normal;
				return null;
			}

			#endregion

			#region mouse and keyboard

			private Point? _ptMouseDown;

			/// <summary>
			/// A modify point dragged (the one <see cref="IsClickedToModify"/> found): the button down starts,
			/// a move resizes by the offset from there, the button up ends the edit (true: the editor makes its undo step).
			/// </summary>
			internal bool HandleMouse(Control control, MessageType mtType, int x, int y)
			{
				if (mtType == MessageType.MouseDown)
				{
					_ptMouseDown = new Point(x, y);
					_positionAtDragStart = null;
				}
				else if ((mtType == MessageType.MouseMove || mtType == MessageType.MouseUp) && _ptMouseDown.HasValue)
				{
					ModifyPoint(TheModifyPoint, x - _ptMouseDown.Value.X, y - _ptMouseDown.Value.Y, Point.Empty, ModifyPointAction.Size);
					if (RepaintDuringRectangleEdit)
						control?.Invalidate();
				}
				if (mtType != MessageType.MouseUp)
					return false;
				_ptMouseDown = null;
				ModifyPoint(TheModifyPoint, 0, 0, Point.Empty, ModifyPointAction.UpdateEnd);
				return true;
			}

			public virtual IUndoableAction[] HandleMouse(Control control, MessageType mtType, int x, int y, ref bool bProcessed)
			{
				bProcessed = false;
				return null;
			}

			/// <summary>
			/// The element drawn while it is created: the button down is its first corner, a move
			/// its opposite corner; true when the button is up again (the element is made).
			/// </summary>
			internal bool HandleMouseOnCreate(Control control, MessageType mtType, int x, int y)
			{
				switch (mtType)
				{
					case MessageType.CreateInit:
					case MessageType.MouseDown:
						_positionAtDragStart = new PositionInfoRotatable { Bounds = new Rectangle(x, y, 0, 0) };
						_dsDragState = DragState.creating;
						SetRect(x, y, 0, 0);
						return false;
					case MessageType.MouseMove:
					case MessageType.MouseUp:
						if (_positionAtDragStart == null)
							return false;
						Point start = _positionAtDragStart.Bounds.Location;
						SetRect(Math.Min(start.X, x), Math.Min(start.Y, y), Math.Abs(x - start.X), Math.Abs(y - start.Y));
						if (mtType == MessageType.MouseUp)
						{
							_positionAtDragStart = null;
							_dsDragState = DragState.notresizingelment;
							UpdateRectCenter();
							return true;
						}
						return false;
					default:
						return false;
				}
			}

			internal virtual void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iMouseX, int iMouseY)
			{
			}

			#endregion

			#region painting

			public virtual void DoAdditionalPainting(Graphics graphics)
			{
			}

			/// <summary>A selected element: its outline and its modify points.</summary>
			internal void PaintSelection(Graphics g)
			{
				if (!Selected)
					return;
				Point[] pts = ModifyPoints();
				using (Pen pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
					g.DrawPolygon(pen, new[] { pts[0], pts[2], pts[4], pts[6] });
				foreach (Point p in pts)
				{
					Rectangle handle = new Rectangle(p.X - HANDLE, p.Y - HANDLE, 2 * HANDLE, 2 * HANDLE);
					g.FillRectangle(Brushes.White, handle);
					g.DrawRectangle(Pens.Black, handle);
				}
			}

			#endregion
		}

		/// <summary>Where an element was (its rectangle and angle) when an edit of it started.</summary>
		internal class PositionInfoRotatable
		{
			internal Rectangle Bounds { get; set; }

			internal int Angle { get; set; }
		}

		internal partial class VisualRectElem
		{
			public VisualRectElem(GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit)
				: base(owner, memberList, bInit)
			{
			}

			internal override Rectangle GetRect(bool bOriginal, bool bNormalize)
			{
				Rectangle r = new Rectangle(GetInt(VisualElemMember.POSITION_X), GetInt(VisualElemMember.POSITION_Y), GetInt(VisualElemMember.WIDTH), GetInt(VisualElemMember.HEIGHT));
				if (bNormalize)
					r = Rectangle.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
				return r;
			}

			internal override void SetRect(int x, int y, int width, int height)
			{
				SetInt(VisualElemMember.POSITION_X, x);
				SetInt(VisualElemMember.POSITION_Y, y);
				SetInt(VisualElemMember.WIDTH, width);
				SetInt(VisualElemMember.HEIGHT, height);
			}

			private partial struct VisuPoint
			{
				public readonly int X;

				public readonly int Y;

				public VisuPoint(int x, int y)
				{
					X = x;
					Y = y;
				}

				public static bool operator ==(VisuPoint left, VisuPoint right)
				{
					return left.X == right.X && left.Y == right.Y;
				}

				public static explicit operator VisuPoint(Point pt)
				{
					return new VisuPoint(pt.X, pt.Y);
				}
			}
		}
	}
}
