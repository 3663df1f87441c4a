namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>A visual manager's settings of the font download (set in its editor).</summary>
	internal class FontDownloadConfiguration
	{
		internal FontDownloadSetting FontDownloadSetting { get; set; }

		/// <summary>The range of characters a limited download sends (such as "32-255").</summary>
		internal string FontDownloadRange { get; set; }
	}
}
