namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A file that extends the web visualization (<see cref="WebvisuExtensionsDownload"/>): its name in the download and its content.</summary>
	internal class WebvisuDownloadFile
	{
		internal WebvisuDownloadFile(string stFileName, byte[] fileContent)
		{
			FileName = stFileName;
			FileContent = fileContent;
		}

		internal string FileName { get; }

		internal byte[] FileContent { get; }
	}
}
