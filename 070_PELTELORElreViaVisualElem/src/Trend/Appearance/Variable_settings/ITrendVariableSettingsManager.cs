using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	/// <summary>The manager of the trend's variables page (written from its callers): the table it shows.</summary>
	internal interface ITrendVariableSettingsManager
	{
		ITreeTableModel TableModel { get; }
	}
}
