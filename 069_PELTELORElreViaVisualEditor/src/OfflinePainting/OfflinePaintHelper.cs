using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
	/// <summary>
	/// Turns an element of the visualization drawn offline into its paint commands: its rectangle with its frame (color,
	/// width, line style) and its text in its font and alignment, as the element's members give them, on the renderer's
	/// scale. The controller's encoding of the commands (the paint buffer of the web visualization) is the element
	/// painter's of the host: the buffer stays empty here.
	/// </summary>
	internal class OfflinePaintHelper
	{
		private readonly int _projectHandle;

		private readonly Guid _objectGuid;

		private readonly IVisualElemTargetConstraint[] _targetConstraints;

		private readonly OfflineRenderer _renderer;

		private readonly List<byte> _paintBuffer = new List<byte>();

		private int _paintBufferCommands;

		public OfflinePaintHelper(int projectHandle, Guid objectGuid, IVisualElemTargetConstraint[] targetConstraints, OfflineRenderer renderer)
		{
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
			_targetConstraints = targetConstraints;
			_renderer = renderer;
		}

		/// <summary>Whether the paint buffer of the elements painted is kept (web visualization).</summary>
		public bool MaintainPaintBuffer { get; set; }

		public IOfflinePaintCommandStream PaintElement(IVisualElem elem, SizeF linearFactors)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			Rectangle rect = Rectangle.Empty;
			elem.GetRect(ref rect, true, true);
			ScaledElementProperties prop = _renderer.ScaledElementPropertiesCache[elem];
			_paintBuffer.Clear();
			_paintBufferCommands = 0;
			return new OfflinePaintCommandStream(new IVisualPaintCommand[] { new ElementOutlineCommand(rect, prop) });
		}

		public byte[] GetPaintBuffer(out int cmdCount)
		{
			cmdCount = _paintBufferCommands;
			return _paintBuffer.ToArray();
		}

		/// <summary>Draws an element's rectangle, frame and text, transformed by the renderer where it scales.</summary>
		private sealed class ElementOutlineCommand : IVisualPaintCommand
		{
			private readonly Rectangle _rect;

			private readonly ScaledElementProperties _prop;

			public ElementOutlineCommand(Rectangle rect, ScaledElementProperties prop)
			{
				_rect = rect;
				_prop = prop;
			}

			public void Execute(Graphics g, IVisualEditorRenderer rend)
			{
				Rectangle rect = rend is ITransformingRenderer transforming ? transforming.TransformRectangle(_rect) : _rect;
				if (_prop.DrawFrame || _prop.NoFrame)
				{
					using (var pen = new Pen(_prop.FrameColor, Math.Max(1, _prop.FrameLineWidth)) { DashStyle = _prop.DashStyle })
						g.DrawRectangle(pen, rect);
				}
				if (_prop.Text.Length > 0)
				{
					using (var brush = new SolidBrush(_prop.FontColor))
						g.DrawString(_prop.Text, _prop.Font, brush, rect, _prop.TextFormat);
				}
			}
		}
	}
}
