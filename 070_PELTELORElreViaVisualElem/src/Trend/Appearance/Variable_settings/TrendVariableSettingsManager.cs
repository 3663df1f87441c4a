using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings
{
	/// <summary>
	/// The manager of the trend's variables page (written from its callers): the table of the trace packet's
	/// variables, which edits the packet itself.
	/// </summary>
	internal class TrendVariableSettingsManager : ITrendVariableSettingsManager
	{
		private readonly ITrendVariableSettingsControl _control;
		private readonly ETraceMgrPacketConsumer _eConsumer;
		private readonly int _iProjectHandle;
		private readonly Guid _gdVisualization;
		private readonly IDataSourceObject _dataSource;
		private readonly string _stApplication;

		internal TrendVariableSettingsManager(ITrendVariableSettingsControl control, ITraceMgrPacket traceMgrPacket,
			ETraceMgrPacketConsumer eConsumer, int iProjectHandle, Guid gdVisualization, IDataSourceObject dataSource, string stApplication)
		{
			_control = control;
			_eConsumer = eConsumer;
			_iProjectHandle = iProjectHandle;
			_gdVisualization = gdVisualization;
			_dataSource = dataSource;
			_stApplication = stApplication;
			TableModel = new TrendVariableTableModel(traceMgrPacket);
		}

		public ITreeTableModel TableModel { get; }
	}
}
