using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>How a frame or nested element scales its content: no scaled frame, a standard scaled frame, or its scaling type.</summary>
	public enum ScaleType
	{
		NoScaledFrame,
		StdScaledFrame,
		ScaleIsogonal,
		ScaleAnisotropic,
		ScaleFixed,
		ScaleNonExceedingHV
	}

	/// <summary>Where the content of a nested element starts: at its rectangle, or below its caption (a group box).</summary>
	public enum PaintOffsetDirection
	{
		None,
		OffsetLeft
	}

	/// <summary>An element's description tree has no node for its members: the element is not installed.</summary>
	public class ElementNotInstalledException : Exception
	{
		public ElementNotInstalledException(string elementName)
			: base("The element '" + elementName + "' is not installed.")
		{
		}
	}

	/// <summary>
	/// What the scaled painter needs of an element: its scaling type and clipping, its frame (color, width, line style)
	/// and its caption (text, font, color, alignment), read from the members its description tree marks with the
	/// attributes of VisuElemMemberAttributes.
	/// </summary>
	public class ScaledElementProperties
	{
		/// <summary>The border of a control frame and the space around its caption text, in pixels.</summary>
		public const int ControlBorder = 2;

		private readonly IVisualElem _elem;

		public ScaledElementProperties(IVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");
			if (elem.DescriptionTree == null)
				throw new ElementNotInstalledException(elem.ElementName);
			_elem = elem;
			ScaleType = ToScaleType(Value("ScaleType"));
			Clipped = Convert.ToBoolean(Value("Clipping") ?? false);
			object drawFrame = Value("DrawFrame");
			NoFrame = drawFrame == null;
			DrawFrame = Convert.ToBoolean(drawFrame ?? false);
			FrameColor = Color.FromArgb(Convert.ToInt32(Value("DrawFrameColor") ?? unchecked((int)0xFF000000)));
			FrameLineWidth = Convert.ToInt32(Value("DrawFrameWidth") ?? 1);
			DashStyle = (DashStyle)Math.Min(Math.Max(Convert.ToInt32(Value("DrawFrameStyle") ?? 0), 0), 4);
			Text = Convert.ToBoolean(Value("DrawText") ?? true) ? (elem.Text ?? string.Empty) : string.Empty;
			float fontHeight = Convert.ToSingle(Value("FontHeight") ?? 12);
			Font = new Font((string)Value("FontName") ?? "Arial", fontHeight <= 0 ? 12 : fontHeight, (FontStyle)(Convert.ToInt32(Value("FontFlags") ?? 0) & 0xF), GraphicsUnit.Pixel);
			FontColor = Color.FromArgb(Convert.ToInt32(Value("FontColor") ?? unchecked((int)0xFF000000)));
			TextFormat = new StringFormat
			{
				Alignment = ToAlignment(Value("TextHorizontalAlignment")),
				LineAlignment = ToAlignment(Value("TextVerticalAlignment"))
			};
			PaintOffsetDirection = Convert.ToInt32(Value("PaintOffsetDirection") ?? 0) != 0 ? PaintOffsetDirection.OffsetLeft : PaintOffsetDirection.None;
		}

		public ScaleType ScaleType { get; }

		public bool Clipped { get; }

		public bool DrawFrame { get; }

		/// <summary>The element has no frame member at all.</summary>
		public bool NoFrame { get; }

		public Color FrameColor { get; }

		public int FrameLineWidth { get; }

		public DashStyle DashStyle { get; }

		public string Text { get; }

		public Font Font { get; }

		public Color FontColor { get; }

		public StringFormat TextFormat { get; }

		public PaintOffsetDirection PaintOffsetDirection { get; }

		/// <summary>The height of the caption above the content; -1: from the font and the text border.</summary>
		public int OffsetY => -1;

		public int ControlFrameBorder => ControlBorder;

		public int ControlTextFrameBorder => ControlBorder;

		/// <summary>The value of the first member the description tree marks with the attribute; null where there is none.</summary>
		private object Value(string stAttribute)
		{
			foreach (ITypeNode node in _elem.DescriptionTree.TypeNodes)
			{
				ITypeNode found = Find(node, stAttribute);
				if (found != null)
					return _elem.GetVisualElemMember(found.CompletePath)?.Value;
			}
			return null;
		}

		private static ITypeNode Find(ITypeNode node, string stAttribute)
		{
			if (node.Attributes != null && node.Attributes.HasAttribute(stAttribute))
				return node;
			for (int i = 0; i < node.ChildCount; i++)
			{
				ITypeNode found = Find(node.GetChild(i), stAttribute);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Whether the tree has a member marked with the attribute.</summary>
		internal static bool HasAttribute(ITypeNodeTree tree, string stAttribute)
		{
			if (tree == null)
				return false;
			foreach (ITypeNode node in tree.TypeNodes)
			{
				if (Find(node, stAttribute) != null)
					return true;
			}
			return false;
		}

		/// <summary>The element's scaling type as stored: isotropic, anisotropic, fixed, fixed and scrollable.</summary>
		private static ScaleType ToScaleType(object value)
		{
			switch (Convert.ToInt32(value ?? 1))
			{
				case 0: return ScaleType.ScaleIsogonal;
				case 2: return ScaleType.ScaleFixed;
				case 3: return ScaleType.ScaleNonExceedingHV;
				default: return ScaleType.ScaleAnisotropic;
			}
		}

		/// <summary>Left/top, center, right/bottom as stored.</summary>
		private static StringAlignment ToAlignment(object value)
		{
			switch (Convert.ToInt32(value ?? 1))
			{
				case 0: return StringAlignment.Near;
				case 2: return StringAlignment.Far;
				default: return StringAlignment.Center;
			}
		}
	}
}
