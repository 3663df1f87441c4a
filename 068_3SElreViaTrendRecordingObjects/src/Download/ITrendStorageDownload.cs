namespace _3S.ElreVia.TrendRecordingObjects.Download
{
	/// <summary>
	/// A trend storage file to be transferred to the device.
	/// </summary>
	internal interface ITrendStorageDownload
	{
		string TrendStorageFileName { get; }
	}
}
