using System;
using System.Drawing;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// What the offline and the online renderer share: the drawing state the paint commands set, the visualization drawn
	/// (project handle, object), the device image shown around it and the offset of the drawing origin that follows from it.
	/// </summary>
	public abstract class BaseRenderer : IVisualEditorRenderer, IRendererExtension2, IRendererExtension4
	{
		/// <summary>The display size assumed where the target gives none.</summary>
		public static readonly Size DEFAULT_TARGET_SIZE = new Size(640, 480);

		/// <summary>Shades what lies outside the target's display.</summary>
		protected SolidBrush _brushTargetFrame;

		protected int _projectHandle = -1;

		protected Guid _objectGuid = Guid.Empty;

		internal DeviceImageRenderer _deviceImageRenderer;

		protected bool _bDeviceImageLimit;

		protected bool _bDetermineTargetDisplaySize = true;

		private Size _targetDisplaySize = Size.Empty;

		private readonly VisuState _visuState = new VisuState();

		public IVisuState VisuState => _visuState;

		public object Data { get; set; }

		public bool SemiTransparentDrawing { get; set; }

		public bool AntialiasedDrawing => OptionHelper.AntialiasedDrawing;

		public bool AntialiasingInactive => !OptionHelper.AntialiasedDrawing;

		public virtual int ProjectHandle
		{
			get { return _projectHandle; }
			set { _projectHandle = value; }
		}

		public virtual Guid ObjectGuid
		{
			get { return _objectGuid; }
			set { _objectGuid = value; }
		}

		public abstract Size Size { get; }

		public abstract void Paint(Graphics g);

		public abstract void ClearToBackground(Rectangle rect);

		public abstract void AddInvalidRect(Rectangle rect);

		public abstract void ClipRect(Rectangle rect);

		public abstract void UnClipRect(Rectangle rect);

		internal abstract bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer);

		/// <summary>The display size of the device image, looked up again after InvalidateTargetDisplaySize.</summary>
		protected Size CachedTargetDisplaySize()
		{
			if (_bDetermineTargetDisplaySize)
			{
				_targetDisplaySize = _deviceImageRenderer != null ? _deviceImageRenderer.TargetDisplaySize : Size.Empty;
				_bDetermineTargetDisplaySize = false;
			}
			return _targetDisplaySize;
		}

		/// <summary>The origin of the visualization inside a shown device image, in the zoomed editor's pixels.</summary>
		private Point DisplayOrigin(float zoomFactor)
		{
			if (_deviceImageRenderer == null || !ShowDeviceImage(_deviceImageRenderer))
				return Point.Empty;
			Point origin = _deviceImageRenderer.DisplayOrigin;
			return new Point((int)(origin.X * zoomFactor), (int)(origin.Y * zoomFactor));
		}

		/// <summary>Turns a point of the editor into one of the visualization, where a device image moves its origin.</summary>
		public void OffsetCoordinates(ref int x, ref int y, float zoomFactor, bool online)
		{
			Point origin = DisplayOrigin(zoomFactor);
			x -= origin.X;
			y -= origin.Y;
		}

		/// <summary>Turns a rectangle of the visualization into one of the editor.</summary>
		public void OffsetRect(ref Rectangle rect, float zoomFactor, bool online)
		{
			rect.Offset(DisplayOrigin(zoomFactor));
		}
	}
}
