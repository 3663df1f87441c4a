using System.IO;
using _3S.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject.SyncDownload;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The visualization's download into a folder that stands for the runtime's file system
	/// (IVisualManagerObject4.CreateVisualizationFiles): each file the download collects is written under the folder by
	/// its target name ("visu/logo.png" becomes folder/visu/logo.png).
	/// </summary>
	internal sealed class FolderVisuDownload : VisuDownloadBase
	{
		private readonly string _stFolder;

		internal FolderVisuDownload(VisualManagerObject vmo, string stFolder)
			: base(vmo)
		{
			_stFolder = stFolder;
		}

		/// <summary>The file is there under the folder.</summary>
		protected override bool ExistsUserMgmtFile(string stFile, IProgressCallback callback) => File.Exists(GetPath(stFile));

		/// <summary>The stream is copied to the target name under the folder.</summary>
		protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
		{
			bAborted = false;
			string stPath = GetPath(stTargetFileName);
			Directory.CreateDirectory(Path.GetDirectoryName(stPath));
			using (Stream file = File.Create(stPath))
				downloadStream.CopyTo(file);
			return true;
		}

		private string GetPath(string stTargetFileName) => Path.Combine(_stFolder, stTargetFileName.Replace('/', Path.DirectorySeparatorChar));
	}
}
