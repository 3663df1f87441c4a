using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A file of the web visualization's online mode that is a resource of this part, read when its content is asked
	/// for (a stream of null where the part has no such resource).
	/// </summary>
	internal class ResourceStreamBasedWebvisuFile : IWebvisuFile
	{
		private const string ResourcePrefix = "PELTELOR.ElreVia.VisualObject.Resources.";

		private readonly string _stResourceName;

		/// <param name="stFileName">The file's name.</param>
		/// <param name="stResourceName">The resource's name; null: the resource of the file's name in the part's Resources.</param>
		internal ResourceStreamBasedWebvisuFile(string stFileName, string stResourceName)
		{
			FileName = stFileName;
			_stResourceName = stResourceName ?? ResourcePrefix + stFileName;
		}

		public string FileName { get; }

		public object GetContent() => Task.FromResult(typeof(ResourceStreamBasedWebvisuFile).Assembly.GetManifestResourceStream(_stResourceName));
	}
}
