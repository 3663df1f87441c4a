/*
 * Decodes a text colour, style flags, height and font name into a brush and a pixel-sized font,
 * with fallbacks when either cannot be built. Execute stores both in the renderer's VisuState for
 * later text drawing, making the brush opaque if the renderer disallows semi-transparency. On
 * renderers that support lookup, TransformedFont uses the saved font name to find a matching
 * installed font.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for SetFontCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{C358B13D-FB23-4DF7-8BAF-BCECF5F6F343}")]
	public class SetFontCommand : CommandBase
	{
		/// <summary>
		/// The brush and font are shared by reference when the command is duplicated, not cloned.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		SolidBrush m_FontBrush;

		[DefaultDuplication(DuplicationMethod.Reference)]
		Font m_Font;

		/// <summary>
		/// The raw stream name is kept apart from m_Font.Name so that font matching at execution
		/// time starts from the name the device sent.
		/// </summary>
		[DefaultSerialization("SetFontCommandFontName")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(null)]
		string m_stFontName;

		/// <summary>
		/// Style bits that GetFontFlags reports beyond the standard FontStyle values. They are
		/// passed to the extended font lookup.
		/// </summary>
		[DefaultSerialization("AdditionalFontStyle")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(FontStyleFlags.None)]
		FontStyleFlags m_additionalFontStyle;

		public SetFontCommand() : base()
		{
		}

		public SetFontCommand(ReadHelper rh) : base()
		{
			uint dwColor = rh.ReadDWord();
			uint dwFontFlags = rh.ReadDWord();
			ushort wFontHeight = rh.ReadWord();
			ushort wLen  = rh.ReadWord();
			string stFontName = rh.ReadString(wLen, Encoding.Default);
			// Older compiler formats carry no alpha, so the top byte is forced to fully opaque.
			if (!CompilerVersions.GE_V35_6)
			{	//altes Format: kein Alpha-Wert in Farbe
				dwColor |= 0xff000000;
			}
			m_stFontName = stFontName;
			try 
			{
				m_FontBrush = new SolidBrush(ReadHelper.FromDWord(dwColor));
			}
			catch
			{
				// If building the brush fails, colour value 0 is used instead.
				m_FontBrush = new SolidBrush(ReadHelper.FromDWord(0));
			}
			try
			{
				//check to avoid FontNotSupportedExceptions
				if (wFontHeight == 0)
					wFontHeight = 12;
				m_Font = new Font(stFontName, wFontHeight, 
					FontCommandHelper.GetFontFlags(dwFontFlags, ref m_additionalFontStyle), 
					GraphicsUnit.Pixel);
			}
			catch
			{
				// If the named font cannot be created, Arial is used at the same height with no
				// style flags.
				m_Font = new Font("Arial", wFontHeight, 
					FontCommandHelper.GetFontFlags(0, ref m_additionalFontStyle), 
					GraphicsUnit.Pixel);
			}
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if (rend is IRendererExtension2 && 
				!((IRendererExtension2)rend).SemiTransparentDrawing)
			{
				//avoid alpha transparency
				Color newColor = new Color();
				// This replaces m_FontBrush permanently, so later executions also use the opaque
				// colour.
				newColor = Color.FromArgb(0xFF, m_FontBrush.Color);
				m_FontBrush = new SolidBrush(newColor);
			}

			// The state receives the original brush object, shared with this command, not a copy.
			rend.VisuState.FontState = TransformedFont(rend);
			rend.VisuState.FontBrush = m_FontBrush;
		}

		[DefaultSerialization("SetFontCommandFont")]
		[StorageVersion("3.3.0.0")]
		protected SerializableFont Font 
		{
			get
			{
				return new SerializableFont(m_Font);
			}
			set
			{
				m_Font = value.LoadedFont;
			}
		}

		[DefaultSerialization("SetFontCommandBrush")]
		[StorageVersion("3.3.0.0")]
		protected SerializableBrush FontBrush
		{
			get
			{
				return new SerializableBrush(m_FontBrush);
			}
			set
			{
				Debug.Assert(value.LoadedBrush is SolidBrush);
				m_FontBrush = (SolidBrush)value.LoadedBrush;
			}
		}

		public override string ToString()
		{
			return string.Format("SetFontCommand:\r\n\tFontName: {0}, FontColor: {1}, FontHeight: {2}, FontStyle: {3}",
				m_stFontName, m_FontBrush.Color, m_Font.Height, m_Font.Style);
		}

		/// <summary>
		/// The lookup starts from the stored stream name and tries the extended variant first, so
		/// additional style bits are considered. A "|bold" suffix is stripped and turned into Bold
		/// only when a match was found. Transforming renderers get a newly scaled font. Otherwise
		/// the stored font is returned unless a lookup succeeded.
		/// </summary>
		private Font TransformedFont(IVisualEditorRenderer renderer)
		{
			// these values are filled in online.
			string fontName = m_Font.Name;
			bool found = false;
			if ((renderer.VisuState is IVisuState2) &&
				!string.IsNullOrEmpty(m_stFontName))
			{
				IVisuState2 visuState2 = (IVisuState2)renderer.VisuState;
				fontName = m_stFontName;
				// Versuche die Schriftart mit ggf. Between-Flags im Namen zu finden.
				// Das ist nach dem Aufruf unten in fontName abgelegt.
				IVisuState5 visuState5 = renderer.VisuState as IVisuState5;
				if (visuState5 != null &&
					visuState5.FindWindowsMatchingFont(ref fontName, (ushort)m_additionalFontStyle))
					found = true;
				else if (visuState2.FindWindowsMatchingFont(ref fontName))
					found = true;
			}

			FontStyle style = m_Font.Style;
			if (fontName.EndsWith("|bold") & found)
			{
				style |= FontStyle.Bold;
				fontName = fontName.Substring(0, fontName.Length - "|bold".Length);
			}

			if (renderer is ITransformingRenderer)
			{
				//create a font with the correct size
				int scaledHeight = ((ITransformingRenderer)renderer).TransformInt((int)(m_Font.Size + 0.5));
				if (scaledHeight < 1) scaledHeight = 1;
				return new Font(fontName, scaledHeight, style, m_Font.Unit);
			}
			if (found)
			{
				return new Font(fontName, m_Font.Size, style, m_Font.Unit);
			}
			return m_Font;
		}
	}
}
