namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	/// <summary>
	/// The trend's variables page as its manager knows it (written from its callers: the page hands itself to its
	/// manager and asks nothing of it).
	/// </summary>
	internal interface ITrendVariableSettingsControl
	{
	}
}
