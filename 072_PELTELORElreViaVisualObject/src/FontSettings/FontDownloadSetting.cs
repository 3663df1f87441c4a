namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>Which fonts a visual manager downloads to the target: none, or those of a limited range of characters.</summary>
	internal enum FontDownloadSetting
	{
		NoDownload,
		LimitedDownload
	}
}
