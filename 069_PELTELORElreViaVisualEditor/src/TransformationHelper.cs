using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The transformation of nested (scaled) content: each Push maps a content of the given size into an element's
	/// rectangle, as its scaling type says; Pop goes back to the transformation before. Coordinates of the content are
	/// turned into coordinates of the outermost visualization through the current transformation.
	/// </summary>
	public class TransformationHelper
	{
		public enum TransformationFlags
		{
			Anisotropic,
			Isotropic,
			Fixed,
			Scrollable
		}

		private readonly Stack<Matrix> _stack = new Stack<Matrix>();

		private Matrix _current = new Matrix();

		public float HorizontalScaleFactor => _current.Elements[0];

		public float VerticalScaleFactor => _current.Elements[3];

		/// <summary>
		/// Maps the content (0,0)–contentSize into the element's rectangle less its frame: stretched on both axes
		/// (anisotropic), by the smaller factor on both (isotropic), or only moved (fixed, scrollable).
		/// </summary>
		public void Push(Point contentSize, Rectangle elementRect, TransformationFlags flags, int frameWidth, bool compatibilityMode)
		{
			_stack.Push(_current.Clone());
			Rectangle target = elementRect;
			target.Inflate(-frameWidth, -frameWidth);
			float sx = 1f, sy = 1f;
			if (contentSize.X > 0 && contentSize.Y > 0 && target.Width > 0 && target.Height > 0)
			{
				switch (flags)
				{
					case TransformationFlags.Anisotropic:
						sx = (float)target.Width / contentSize.X;
						sy = (float)target.Height / contentSize.Y;
						break;
					case TransformationFlags.Isotropic:
						sx = sy = Math.Min((float)target.Width / contentSize.X, (float)target.Height / contentSize.Y);
						break;
				}
			}
			_current.Translate(target.X, target.Y, MatrixOrder.Prepend);
			_current.Scale(sx, sy, MatrixOrder.Prepend);
		}

		/// <summary>Goes back to the transformation before the matching Push.</summary>
		public void Pop(Point contentSize, Rectangle elementRect, TransformationFlags flags, int frameWidth, bool compatibilityMode)
		{
			if (_stack.Count == 0)
				throw new InvalidOperationException("Pop without Push");
			_current.Dispose();
			_current = _stack.Pop();
		}

		/// <summary>The current transformation, to be set on a Graphics while content is drawn.</summary>
		public Matrix Current => _current;

		public int TransformInt(int value)
		{
			return (int)Math.Round(value * HorizontalScaleFactor);
		}

		public double TransformDouble(double value)
		{
			return value * HorizontalScaleFactor;
		}

		public PointF[] TransformPoints(PointF[] points)
		{
			PointF[] result = (PointF[])points.Clone();
			_current.TransformPoints(result);
			return result;
		}

		public Point[] TransformPoints(Point[] points)
		{
			Point[] result = (Point[])points.Clone();
			_current.TransformPoints(result);
			return result;
		}

		public RectangleF TransformRectangle(RectangleF rect)
		{
			PointF[] corners = TransformPoints(new[] { rect.Location, new PointF(rect.Right, rect.Bottom) });
			return RectangleF.FromLTRB(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y),
				Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
		}

		/// <summary>The rectangle's corners transformed and rounded each (width and height may round to other values).</summary>
		public Rectangle TransformRectangle(Rectangle rect)
		{
			return Rectangle.Round(TransformRectangle((RectangleF)rect));
		}

		/// <summary>The smallest whole rectangle that covers the transformed one.</summary>
		public Rectangle TransformRectangleExact(Rectangle rect)
		{
			RectangleF r = TransformRectangle((RectangleF)rect);
			return Rectangle.FromLTRB((int)Math.Floor(r.Left), (int)Math.Floor(r.Top), (int)Math.Ceiling(r.Right), (int)Math.Ceiling(r.Bottom));
		}
	}
}
