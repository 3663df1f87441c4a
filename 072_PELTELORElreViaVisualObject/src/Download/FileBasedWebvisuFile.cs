using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A file of the web visualization's online mode that is a file of the disk, read when its content is asked for.</summary>
	internal class FileBasedWebvisuFile : IWebvisuFile
	{
		private readonly string _stPath;

		internal FileBasedWebvisuFile(string stFileName, string stPath)
		{
			FileName = stFileName;
			_stPath = stPath;
		}

		public string FileName { get; }

		public object GetContent() => Task.FromResult<Stream>(new MemoryStream(File.ReadAllBytes(_stPath), false));
	}
}
