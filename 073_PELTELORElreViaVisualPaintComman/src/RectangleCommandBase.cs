using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>A paint command that acts on a rectangle of the stream.</summary>
	public abstract class RectangleCommandBase : CommandBase
	{
		[DefaultSerialization("Rectangle")]
		[StorageVersion("3.3.0.0")]
		protected Rectangle Rectangle { get; set; }

		/// <summary>The rectangle of the corners left/top and right/bottom (width right minus left).</summary>
		protected static Rectangle GetRectangle(int left, int top, int right, int bottom)
		{
			return Rectangle.FromLTRB(left, top, right, bottom);
		}

		/// <summary>The rectangle as a transforming renderer scales it, else as read.</summary>
		protected Rectangle TransformedRectangle(IVisualEditorRenderer rend)
		{
			ITransformingRenderer transforming = rend as ITransformingRenderer;
			return transforming != null ? transforming.TransformRectangle(Rectangle) : Rectangle;
		}

		public override string ToString()
		{
			return string.Format("Rect: {0}", Rectangle);
		}
	}
}
