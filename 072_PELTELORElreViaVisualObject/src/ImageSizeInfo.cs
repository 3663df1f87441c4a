using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The size an image of an image pool is converted to for the target: the size, and whether the elements that
	/// show it scale it (false: every one shows it pixel for pixel, so it is drawn at exactly that size).
	/// </summary>
	internal struct ImageSizeInfo
	{
		internal ImageSizeInfo(Size size, bool bScaled)
		{
			Size = size;
			Scaled = bScaled;
		}

		internal Size Size { get; }

		internal bool Scaled { get; }
	}
}
