using System;
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.FontSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The font files of one application's download: each used font's range of characters made into a file by the
	/// target's font creator, once per font, range and creator. The streams it hands out stay its own until it is
	/// disposed (after the transfer).
	/// </summary>
	internal class FontInfoStreamCache : IDisposable
	{
		private readonly Dictionary<string, Tuple<string, byte[]>> _fontFiles = new Dictionary<string, Tuple<string, byte[]>>();

		private readonly List<Stream> _streams = new List<Stream>();

		/// <summary>Starts the cache for the download of the application (the project's handle and the application's guid).</summary>
		internal void Initialize(int nProjectHandle, Guid applicationGuid)
		{
			Dispose();
		}

		/// <summary>
		/// The font file of the font's range made by the creator (its name in <paramref name="stResultFilename"/>); null
		/// where no creator of that type is installed or it has no such font.
		/// </summary>
		internal Stream GetFontStream(UsedFontAndRangeInfo fontAndRangeInfo, Guid fontCreatorGuid, out string stResultFilename, out int nRangeMinimum, out int nRangeMaximum)
		{
			nRangeMinimum = fontAndRangeInfo.RangeMinimum;
			nRangeMaximum = fontAndRangeInfo.RangeMaximum;
			string stKey = string.Join("|", fontCreatorGuid, fontAndRangeInfo.Fontname, nRangeMinimum, nRangeMaximum);

			Tuple<string, byte[]> fontFile;
			if (!_fontFiles.TryGetValue(stKey, out fontFile))
			{
				fontFile = Create(fontAndRangeInfo, fontCreatorGuid);
				_fontFiles[stKey] = fontFile;
			}

			stResultFilename = fontFile.Item1;
			if (fontFile.Item2 == null)
				return null;

			var stream = new MemoryStream(fontFile.Item2, false);
			_streams.Add(stream);
			return stream;
		}

		private static Tuple<string, byte[]> Create(UsedFontAndRangeInfo fontAndRangeInfo, Guid fontCreatorGuid)
		{
			IFontDownloadCreator creator = APEnvironment.CreateFontDownloadCreator(fontCreatorGuid);
			string stFileName = null;
			Stream fontStream = creator?.CreateFontFile(fontAndRangeInfo.Fontname, fontAndRangeInfo.RangeMinimum, fontAndRangeInfo.RangeMaximum, out stFileName);
			if (fontStream == null)
				return Tuple.Create(stFileName ?? string.Empty, (byte[])null);

			using (fontStream)
			using (var copy = new MemoryStream())
			{
				fontStream.CopyTo(copy);
				return Tuple.Create(stFileName, copy.ToArray());
			}
		}

		public void Dispose()
		{
			foreach (Stream stream in _streams)
				stream.Dispose();
			_streams.Clear();
			_fontFiles.Clear();
		}
	}
}
