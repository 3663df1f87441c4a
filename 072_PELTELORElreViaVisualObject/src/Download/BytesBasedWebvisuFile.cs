using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A file of the web visualization's online mode whose content is kept as bytes.</summary>
	internal class BytesBasedWebvisuFile : IWebvisuFile
	{
		private readonly byte[] _content;

		internal BytesBasedWebvisuFile(string stFileName, byte[] content)
		{
			FileName = stFileName;
			_content = content;
		}

		/// <summary>A copy of the memory file of the download (its stream's whole content; its position is kept).</summary>
		internal BytesBasedWebvisuFile(MemoryDataFile memoryDataFile)
			: this(memoryDataFile.FileName, ReadAll(memoryDataFile.Stream))
		{
		}

		public string FileName { get; }

		public object GetContent() => Task.FromResult<Stream>(new MemoryStream(_content, false));

		private static byte[] ReadAll(Stream stream)
		{
			long position = stream.Position;
			try
			{
				stream.Position = 0;
				var copy = new MemoryStream();
				stream.CopyTo(copy);
				return copy.ToArray();
			}
			finally
			{
				stream.Position = position;
			}
		}
	}
}
