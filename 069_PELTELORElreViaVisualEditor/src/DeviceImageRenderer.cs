using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Draws the image of the presentation device around the visualization: the image, and the visualization's display
	/// area in it (its origin and size), into which the renderer moves and clips what it draws.
	/// </summary>
	public class DeviceImageRenderer
	{
		public DeviceImageRenderer(Image deviceImage, Rectangle displayArea)
		{
			DeviceImage = deviceImage;
			DisplayArea = displayArea;
		}

		public Image DeviceImage { get; }

		public Rectangle DisplayArea { get; }

		public Point DisplayOrigin => DisplayArea.Location;

		public Size TargetDisplaySize => DisplayArea.Size;

		/// <summary>Whether the image is shown: in the editor as the user's options say, in thumbnails never.</summary>
		public bool ShowDeviceImage(bool bThumbnail)
		{
			return DeviceImage != null && !bThumbnail && OptionHelper.ShowDeviceImageOffline;
		}

		/// <summary>Draws the image (unless only its size is asked) and moves the origin to the display area.</summary>
		public void DrawDeviceImageAndTransformOrigin(Graphics g, bool bOnlySize, bool bFromDll, Rectangle rectDevice, Rectangle displayRect)
		{
			if (!bOnlySize && DeviceImage != null)
				g.DrawImage(DeviceImage, 0, 0, DeviceImage.Width, DeviceImage.Height);
			g.TranslateTransform(DisplayOrigin.X, DisplayOrigin.Y, MatrixOrder.Prepend);
		}

		/// <summary>Clips what follows to the display area.</summary>
		public void SetClippingRegion(Graphics g, bool bOnlySize, bool bFromDll, Rectangle rectDevice, Rectangle displayRect)
		{
			g.IntersectClip(displayRect);
		}
	}
}
