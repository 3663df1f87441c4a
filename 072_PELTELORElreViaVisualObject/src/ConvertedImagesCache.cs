using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The images of the image pools of one application converted for a download to its target: an image drawn at a
	/// size in a format, converted once per file, size and format. The streams it hands out stay its own until it is
	/// disposed (after the transfer).
	/// </summary>
	internal class ConvertedImagesCache : IDisposable
	{
		private readonly Dictionary<string, byte[]> _converted = new Dictionary<string, byte[]>();

		private readonly List<Stream> _streams = new List<Stream>();

		/// <summary>A cache for the download of the application (the project's handle and the application's guid).</summary>
		internal ConvertedImagesCache(int nProjectHandle, Guid applicationGuid)
		{
		}

		/// <summary>
		/// The image of the item drawn in the format: at the size (keeping its proportions within it where the size is
		/// a scaled one), or at its own size where none is given; null where the host reads no image from its file.
		/// </summary>
		/// <param name="fr">The image's file.</param>
		/// <param name="item">The image.</param>
		/// <param name="preferredSize">The size to draw it at, or null.</param>
		/// <param name="format">The format of the stream.</param>
		/// <param name="bBitmapSource">The image is a bitmap converted to another format (false: a vector image rasterized).</param>
		internal Stream GetRasterImage(IFileReference fr, IImagePoolItem3 item, ImageSizeInfo? preferredSize, ImageFormat format, bool bBitmapSource)
		{
			string stKey = string.Join("|", fr.GetAbsolutePath(true) ?? fr.RelativePath, preferredSize?.Size.ToString() ?? "-",
				preferredSize?.Scaled.ToString() ?? "-", format.Guid.ToString(), bBitmapSource.ToString());
			byte[] data;
			if (!_converted.TryGetValue(stKey, out data))
			{
				data = Convert(item, preferredSize, format);
				_converted[stKey] = data;
			}

			if (data == null)
				return null;

			var stream = new MemoryStream(data, false);
			_streams.Add(stream);
			return stream;
		}

		private static byte[] Convert(IImagePoolItem3 item, ImageSizeInfo? preferredSize, ImageFormat format)
		{
			using (Image source = item.ImageInfo?.Image)
			{
				if (source == null)
					return null;

				Size size = source.Size;
				if (preferredSize.HasValue && preferredSize.Value.Size.Width > 0 && preferredSize.Value.Size.Height > 0)
				{
					size = preferredSize.Value.Size;
					if (preferredSize.Value.Scaled)
					{
						double dScale = Math.Min((double)size.Width / source.Width, (double)size.Height / source.Height);
						size = new Size(Math.Max(1, (int)Math.Round(source.Width * dScale)), Math.Max(1, (int)Math.Round(source.Height * dScale)));
					}
				}

				using (var bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBicubic;
						g.DrawImage(source, new Rectangle(Point.Empty, size));
					}

					using (var stream = new MemoryStream())
					{
						bitmap.Save(stream, format);
						return stream.ToArray();
					}
				}
			}
		}

		public void Dispose()
		{
			foreach (Stream stream in _streams)
				stream.Dispose();
			_streams.Clear();
			_converted.Clear();
		}
	}
}
