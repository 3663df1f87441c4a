/*
 * Holds the current drawing state for visualization painting: fill brush, pen, font, text brush
 * and format, corner radii, gradient, and current and previous positions. The constructor sets
 * defaults (white fill, black pen, 12-pixel Arial, centred text). The setters only swap references
 * and leave disposal of replaced GDI objects to their owner. FindWindowsMatchingFont maps a target
 * font name to a configured Windows font using TargetFonts.
 */
using System;
using System.Drawing;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Diagnostics;
using System.Drawing.Text;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class VisuState : IVisuState6
	{
		private Brush m_curBrush;
		private Pen m_curPen;
		private Font m_curFont;
		private Brush m_curFontBrush;
		private StringFormat m_curStringFormat;
		private IVisualTargetFonts _fonts;
		private IGradientInfo m_GradientInfo;
		private bool m_currUseGradient;
		ushort m_XPos, m_YPos;
		ushort m_XPosPrev;
		ushort m_YPosPrev;
		int m_radiusX;
		int m_radiusY;

		public VisuState()
		{
			m_curBrush = new SolidBrush(Color.White);
			m_curPen = new Pen(Color.Black);
			m_curFont = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
			m_curFontBrush = new SolidBrush(Color.Black);
			m_curStringFormat = new StringFormat();
			m_curStringFormat.Alignment = StringAlignment.Center;
			m_curStringFormat.LineAlignment = StringAlignment.Center;
			m_radiusX = -1;
			m_radiusY = -1;
		}

		public Brush FillState
		{
			// The asserts run only in debug builds; after a null has been set, release builds
			// return null.
			get { Debug.Assert(m_curBrush != null, "VisuState has not been set before"); return m_curBrush; }
			set 
			{
				m_curBrush = value; 
			}
		}

		public Pen LineState
		{
			get { Debug.Assert(m_curPen != null, "VisuState has not been set before"); return m_curPen; }
			set { m_curPen = value; }
		}

		public Font FontState
		{
			get { Debug.Assert(m_curFont != null, "VisuState has not been set before"); return m_curFont; }
			set { m_curFont = value; }
		}

		public Brush FontBrush
		{
			get { Debug.Assert(m_curFontBrush != null, "VisuState has not been set before"); return m_curFontBrush; }
			set { m_curFontBrush = value; }
		}

		public StringFormat FontFormat
		{
			get { Debug.Assert(m_curStringFormat != null, "VisuState has not been set before"); return m_curStringFormat; }
			set { m_curStringFormat = value; }
		}

		public int RadiusStateX
		{
			get { return m_radiusX;}
			set { m_radiusX = value;}
		}

		public int RadiusStateY
		{
			get { return m_radiusY; }
			set { m_radiusY = value; }
		}

		public bool FindWindowsMatchingFont(ref string stTargetFont)
		{
			// Returns false and leaves stTargetFont untouched when TargetFonts is unset or no
			// entry matches; otherwise it replaces the name at the first entry whose name equals
			// it exactly and has a non-empty Windows name, then stops.
			bool bResult = false;

			if (_fonts != null)
			{
				foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
				{
					if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFont.WindowsMatchingFontName))
					{
						stTargetFont = targetFont.WindowsMatchingFontName;
						bResult = true;
						break;
					}
				}
			}

			return (bResult);
		}

		public bool FindWindowsMatchingFont(ref string stTargetFont, ushort fontStyleFlags)
		{
			bool bResult = false;

			if (_fonts != null)
			{
				foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
				{
					// Flags are tested Light, then Medium, then Black, so a style with both Light
					// and Black set only tries the Light name.
					FontStyleFlags fontStyle = (FontStyleFlags)fontStyleFlags;
					IVisualTargetFont2 targetFontExt = targetFont as IVisualTargetFont2;
					// For an entry implementing IVisualTargetFont2 with the Light flag set, an
					// empty Light name skips that entry; it doesn't fall back to the plain Windows
					// name.
					if (((fontStyle & FontStyleFlags.Light) == FontStyleFlags.Light) && (targetFontExt != null) )
					{
						if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFontExt.WindowsMatchingFontNameLight))
						{
							stTargetFont = targetFontExt.WindowsMatchingFontNameLight;
							bResult = true;
							break;
						}
					}
					else if (((fontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium) && (targetFontExt != null) )
					{
						if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFontExt.WindowsMatchingFontNameMedium))
						{
							stTargetFont = targetFontExt.WindowsMatchingFontNameMedium;
							bResult = true;
							break;
						}				
					}
					else if (((fontStyle & FontStyleFlags.Black) == FontStyleFlags.Black) && (targetFontExt != null) )
					{
						if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFontExt.WindowsMatchingFontNameBlack))
						{
							stTargetFont = targetFontExt.WindowsMatchingFontNameBlack;
							bResult = true;
							break;
						}					
					}
					else if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFont.WindowsMatchingFontName))
					{
						// Reached when no weight flag is set or the entry isn't
						// IVisualTargetFont2; the plain Windows name is used then.
						stTargetFont = targetFont.WindowsMatchingFontName;
						bResult = true;
						break;
					}
				}
			}

			return (bResult);
		}
		
		public IVisualTargetFonts TargetFonts
		{
			get { return _fonts; }
			set { _fonts = value; }
		}

		public IGradientInfo CurrentGradient
		{
			get
			{
				return m_GradientInfo;
			}

			set
			{
				m_GradientInfo = value;
			}
		}

		/// <summary>
		/// Stored independently of CurrentGradient; setting one doesn't change the other.
		/// </summary>
		public bool bUseGradient
		{
			get
			{
				return m_currUseGradient;
			}
			set
			{
				m_currUseGradient = value;
			}
		}

		public ushort XPos { get => m_XPos; set  => m_XPos = value; }
		public ushort YPos { get => m_YPos; set  => m_YPos = value; }
		/// <summary>
		/// Previous positions are separate fields; setting XPos or YPos doesn't update them.
		/// </summary>
		public ushort XPosPrev { get => m_XPosPrev; set  => m_XPosPrev = value; }
		public ushort YPosPrev { get => m_YPosPrev; set  => m_YPosPrev = value; }
	}
}
