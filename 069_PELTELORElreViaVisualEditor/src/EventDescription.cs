/*
 * Defines the plain data passed with visualization events: a tag, two parameters, a client id, an
 * optional byte payload and an optional invalid rectangle stored as 16-bit corners. It also
 * provides a wrapper that makes a GDI rectangle optional and throws when the rectangle is read
 * while unset.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class VisuSimpleRect
	{
		public ushort ptTlX;
		public ushort ptTlY;
		public ushort ptBrX;
		public ushort ptBrY;

		public VisuSimpleRect(Size sz)
		{
			ptTlX = 0;
			ptTlY = 0;
			// Corners start at the origin, so a 640x480 size gives (0,0)-(640,480); each cast
			// keeps only the low 16 bits.
			ptBrX = (ushort)sz.Width;
			ptBrY = (ushort)sz.Height;
		}

		public VisuSimpleRect(Rectangle rect)
		{
			ptTlX = (ushort)rect.X;
			ptTlY = (ushort)rect.Y;
			ptBrX = (ushort)rect.Right;
			ptBrY = (ushort)rect.Bottom;
		}
	}

	public class EventDescription
	{
		public uint dwTag;
        public uint dwParam1;
        public uint dwParam2;
        public uint dwClientId;
        public AdditionalEventData addData;
        public VisuSimpleRect rOptInvalidRect;

		/// <summary>
		/// Each access builds a new instance, so callers may change the result without affecting
		/// other callers.
		/// </summary>
		public static EventDescription Monitoring
		{
			get
			{
				return new EventDescription() { dwTag = (uint)VisuEventTag.VISUEVENT_MONITORING };
			}
		}

		public static EventDescription Invalidating
		{
			get
			{
				return new EventDescription() { dwTag = (uint)VisuEventTag.VISUEVENT_INVALIDATING };
			}
		}
    }

	public class OptionalRectangle
	{
		private Rectangle _r;
		private bool _bValid;

		public OptionalRectangle(Rectangle r)
		{
			_bValid = true;
			_r = r;
		}
		public OptionalRectangle()
		{
			_bValid = false;
		}

		public bool Valid
		{
			get { return _bValid; } 
		}

		public void Invalidate()
		{
			_bValid = false;
		}

		public Rectangle Rectangle
		{
			get
			{
				if (!_bValid)
				{
					throw new System.InvalidOperationException("OptionalRectangle.Rectangle accessed while rectangle was not valid");
				}
				return _r;
			}

			set
			{
				_r = value;
				_bValid = true;
			}
		}
	}
}
