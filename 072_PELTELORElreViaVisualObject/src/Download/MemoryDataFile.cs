using System.IO;
using PELTELOR.ElreVia.VisualObject.SyncDownload;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A file of the visualization's download that is made in memory (not read from a file of the disk): its name (a
	/// path or a bare file name; the target's name is made of its file name) and its content as a stream, which the
	/// download transfers from its start and disposes after the transfer.
	/// </summary>
	internal class MemoryDataFile
	{
		internal MemoryDataFile(string stFileName, Stream stream)
		{
			FileName = stFileName;
			Stream = stream;
		}

		internal MemoryDataFile(string stFileName, byte[] content)
			: this(stFileName, new MemoryStream(content))
		{
		}

		internal string FileName { get; }

		internal Stream Stream { get; }

		/// <summary>How the synchronized transfer treats the file; null: it is always written.</summary>
		internal ISyncOnlineFileFactory ConditionalSyncVisuFileFactory { get; set; }
	}
}
