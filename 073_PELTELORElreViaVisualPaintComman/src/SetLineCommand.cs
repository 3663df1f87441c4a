/*
 * Decodes a line style, colour, width, and optional cap, join and miter fields into a Pen. The
 * interpretation depends on compiler and profile versions. Execute sets the smoothing mode for
 * solid lines on antialiasing renderers, forces opacity where semi-transparency is off, and stores
 * the pen in the renderer's VisuState. The stored pen is this command's own object, shared with
 * the state.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for SetLineCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{FA87E8E8-262E-4182-B456-3AC2142BDE7B}")]
	public class SetLineCommand : CommandBase
	{
		[DefaultDuplication(DuplicationMethod.Reference)]
		Pen m_Pen;

		/// <summary>
		/// Line style code 0 to 5 as listed in LineFlags. Value 5 makes the line fully transparent
		/// and is excluded from opacity forcing.
		/// </summary>
		uint	_dwFlags;

		public enum LineFlags : ushort
		{
			Solid		= 0,
			Dash		= 1,
			Dot			= 2,
			DashDot		= 3,
			DashDotDot	= 4,
			Null		= 5
		}
	
		public enum LineCapFlags : ushort
		{
			Cap_Flat	= 0,
			Cap_Square	= 1,
			Cap_Round	= 2
		}

		public enum LineJoinFlags : ushort
		{
			Miter		= 0,
			Bevel		= 1,
			Round		= 2
		}

		public SetLineCommand() : base()
		{
		}

		public SetLineCommand(ReadHelper rh) : base()
		{
			int iComStart = rh.ReadIndex;
			_dwFlags = rh.ReadDWord();
			uint dwColor = rh.ReadDWord();
			UInt16 wWidth = rh.ReadWord();
			UInt16 wLineCap  = 0;
			LineJoinFlags wLineJoin = LineJoinFlags.Miter;
			ushort wMiterLimit = 1;

			if (VisualizationProfileVersions.GE_V35_11)
				wMiterLimit = 3;

			// some more info available?
			if ((long)(uint)rh.CommandLen > rh.ReadIndex - iComStart + 11)
			{	//read new (optional fields)
				wLineCap = rh.ReadWord();
				wLineJoin = (LineJoinFlags)rh.ReadWord();
				if (VisualizationProfileVersions.GE_V35_11)
					wMiterLimit = rh.ReadWord();
				else
					wMiterLimit = rh.ReadByte();
			}
			if (_dwFlags == 5)
			{	// do not want alpha for transparent lines
				// Clearing the alpha byte makes Null-style lines invisible whatever colour was
				// sent.
				dwColor &= 0x00ffffff;
			}
			else if (!CompilerVersions.GE_V35_6)
			{ //altes Format: kein Alpha-Wert in Farbe
				dwColor |= 0xff000000;
			}
			Color SelectedPenColor = ReadHelper.FromDWord(dwColor);
			m_Pen = new Pen(SelectedPenColor, wWidth);
			// The newer profile halves the stored value, so the default 3 becomes 1.5. The older
			// one multiplies by width, so the default 1 with width 4 becomes 4.
			if (VisualizationProfileVersions.GE_V35_11)
				m_Pen.MiterLimit = wMiterLimit/2.0f;
			else
				m_Pen.MiterLimit = wMiterLimit * wWidth;

			if ((_dwFlags > 0) && (_dwFlags < 5))
			{
				if (_dwFlags == 1)
					m_Pen.DashStyle = DashStyle.Dash;
				else if (_dwFlags == 2)
					m_Pen.DashStyle = DashStyle.Dot;
				else if (_dwFlags == 3)
					m_Pen.DashStyle = DashStyle.DashDot;
				else if (_dwFlags == 4)
					m_Pen.DashStyle = DashStyle.DashDotDot;
			}
			// Square is tested after Round, so if both bits are set the ends are square.
			if (wLineCap > 0)
			{	
				if ((wLineCap & 2) != 0)
				{
					m_Pen.EndCap = LineCap.Round;
					m_Pen.StartCap = LineCap.Round;
				}
				if ((wLineCap & 1) != 0)
				{
					m_Pen.EndCap = LineCap.Square;
					m_Pen.StartCap = LineCap.Square;
				}
			}
			switch (wLineJoin)
			{
			case LineJoinFlags.Miter:
				if (VisualizationProfileVersions.GE_V35_11)
					m_Pen.LineJoin = LineJoin.MiterClipped;
				else
					m_Pen.LineJoin = LineJoin.Miter;
				break;
			case LineJoinFlags.Bevel:
				m_Pen.LineJoin = LineJoin.Bevel;
				break;
			case LineJoinFlags.Round:
				m_Pen.LineJoin = LineJoin.Round;
				break;
			default:
				Debug.Assert(false, "Invalid LineJoinFlag!");
				break;
			}
		}
			

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// Antialiasing is used only for solid lines, and only when the renderer supports
			// antialiasing and has not reported it inactive. Without IRendererExtension the
			// SmoothingMode of the Graphics is left unchanged.
			bool bAntialiasInactive = false;

			IRendererExtension iext = rend as IRendererExtension;
			IRendererExtension4 extension4 = rend as IRendererExtension4;
			if (extension4 != null)
				bAntialiasInactive = extension4.AntialiasingInactive;
			if (iext != null)
			{
				// anti alias in case of solid lines
				if ((m_Pen.DashStyle == DashStyle.Solid) && (iext.AntialiasedDrawing == true) && !bAntialiasInactive)
					g.SmoothingMode = SmoothingMode.HighQuality;
				else
					g.SmoothingMode = SmoothingMode.None;
				if (iext is IRendererExtension2)
				{
					IRendererExtension2 ext = rend as IRendererExtension2;
					// The colour of m_Pen is changed in place, so the opaque colour persists for
					// later executions.
					if (ext != null && !ext.SemiTransparentDrawing && _dwFlags != 5)
					{	//avoid alpha transparency in Online
						Color newColor = new Color();
						newColor = Color.FromArgb(0xFF, m_Pen.Color);
						m_Pen.Color = newColor;
					}
				}
			}
			rend.VisuState.LineState = m_Pen;
		}

		[DefaultSerialization("SetLineCommandPen")]
		[StorageVersion("3.3.0.0")]
		protected SerializablePen SafeablePen
		{
			get
			{
				return new SerializablePen(m_Pen);
			}
			set
			{
				m_Pen = value.LoadedPen;
			}
		}

		public override string ToString()
		{
			return string.Format("SetLineCommand:\n\tColor: {0}, Width: {1}",
				m_Pen.Color, m_Pen.Width);
		}

		/// <summary>
		/// Returns a new pen with the width scaled by the renderer, sharing the brush. Renderers
		/// that do not transform get the stored pen itself.
		/// </summary>
		private Pen TransformedPen(IVisualEditorRenderer renderer)
		{
			if (renderer is ITransformingRenderer)
			{
				//create a pen with the correct size
				return new Pen(m_Pen.Brush, (float)((ITransformingRenderer)renderer).TransformDouble(m_Pen.Width));
			}
			return m_Pen;
		}
	}
}
