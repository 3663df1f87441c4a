namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
	/// <summary>
	/// How the synchronized file transfer of the visualization's download is to treat a file: a file collected for the
	/// download may carry one (<see cref="MemoryDataFile.ConditionalSyncVisuFileFactory"/>), and the download's
	/// transfer (<c>VisuDownloadBase.DownloadStream</c>) is handed it with the file; none: the file is always written.
	/// </summary>
	internal interface ISyncOnlineFileFactory
	{
	}
}
