using System.IO;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static partial class Utilities
	{
		/// <summary>The folder of the visualization's files that are written locally for the runtime.</summary>
		private const string VisuFilesFolder = "VisuFiles";

		/// <summary>
		/// The local path of a global text list's file for the runtime: the file in the visualization files' folder below
		/// the temp folder (made where <paramref name="bCreateDirectory"/>); only its name where <paramref name="bFileNameOnly"/>.
		/// </summary>
		internal static string GetGlobalTextListFilePath(string stFileName, bool bCreateDirectory, bool bFileNameOnly)
		{
			if (bFileNameOnly)
				return stFileName;
			string stFolder = Path.Combine(Path.GetTempPath(), VisuFilesFolder);
			if (bCreateDirectory)
				Directory.CreateDirectory(stFolder);
			return Path.Combine(stFolder, stFileName);
		}
	}
}
