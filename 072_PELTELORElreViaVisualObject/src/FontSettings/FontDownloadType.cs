namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
	/// <summary>What the target's settings say it is sent of the fonts (the target setting's number).</summary>
	internal enum FontDownloadType
	{
		None = 0,
		Font = 1
	}
}
