/*
 * Draws a mapping cell as one of three icons, chosen by the cell's MappingTreeTableViewCellValue
 * and centred in the cell's editing area. It gives no text representation. The icons are loaded
 * once, when the class is first used, and are shared by all calls.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class MappingTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public static readonly ITreeTableViewRenderer Singleton = new MappingTreeTableViewRenderer();

		/// <summary>
		/// Each icon is read from resources and turned into a bitmap from its handle. s_trueImage
		/// is the create-variable icon and s_falseImage the map-to-existing-variable icon.
		/// </summary>
		private static readonly Image s_noneImage = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SectionNode), "PELTELOR.ElreVia.DeviceEditorSercos3.Resources.None.ico").Handle);
		private static readonly Image s_trueImage = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SectionNode), "PELTELOR.ElreVia.DeviceEditorSercos3.Resources.CreateNewVariable.ico").Handle);
		private static readonly Image s_falseImage = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SectionNode), "PELTELOR.ElreVia.DeviceEditorSercos3.Resources.MapToExistingVariable.ico").Handle);

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The preferred width is the create-variable icon's width, whatever the node or
			// column.
			return s_trueImage.Width;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			return node.GetBounds(nColumnIndex, CellBoundsPortion.Editing);
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			object value = node.CellValues[nColumnIndex];

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editing);

			// Cell values of any other type draw nothing.
			if (value is MappingTreeTableViewCellValue)
			{
				Image image;
				switch ((MappingTreeTableViewCellValue)value)
				{
					case MappingTreeTableViewCellValue.CreateVariable:
						image = s_trueImage;
						break;
					case MappingTreeTableViewCellValue.MapToExistingVariable:
						image = s_falseImage;
						break;
					// None and any unnamed value show the none icon.
					default:
						image = s_noneImage;
						break;
				}
				// This centres the image. For example, bounds 40 wide at Left 100 with a 16-pixel
				// image give x = 100 + (40 - 16) / 2 = 112. Integer division rounds odd gaps down.
				g.DrawImageUnscaled(image, bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
			}
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return String.Empty;
		}
	}
}
