using System;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.TrendRecordingObjects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.Trace.Record;

namespace PELTELOR.ElreVia.VisualElem.Trend.Record
{
	/// <summary>
	/// Base of the recording pages' controllers (written from its callers): the project, application and
	/// visualization the recording belongs to, its configurator, and the working copy of the trace packet that
	/// the page edits, which is the packet of the trend recording the configurator hands out.
	/// </summary>
	internal abstract class RecordSettingsControlController
	{
		protected readonly IRecordSettingsControlModelListener _recordSettingsControlModelListener;
		protected readonly int _iProjectHandle;
		protected readonly Guid _gdApplication;
		protected readonly Guid _gdVisualization;
		protected readonly ETraceMgrPacketConsumer _eConsumer;
		protected readonly ITrendStorageConfigurator _trendStorageConfigurator;
		protected readonly IDataSourceObject _dataSource;
		protected ITraceMgrPacket _traceMgrPacketWorkingCopy;

		protected RecordSettingsControlController(IRecordSettingsControlModelListener recordSettingsControlModelListener,
			int iProjectHandle, Guid gdApplication, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer,
			ITrendStorageConfigurator trendStorageConfigurator, IDataSourceObject dataSource)
		{
			_recordSettingsControlModelListener = recordSettingsControlModelListener;
			_iProjectHandle = iProjectHandle;
			_gdApplication = gdApplication;
			_gdVisualization = gdVisualization;
			_eConsumer = eConsumer;
			_trendStorageConfigurator = trendStorageConfigurator;
			_dataSource = dataSource;
			RetrieveModifiableObjectOfOwningEditor();
		}

		/// <summary>
		/// Takes the packet of the trend recording that the owning editor edits as the working copy, before a
		/// change is written into it.
		/// </summary>
		protected void RetrieveModifiableObjectOfOwningEditor()
		{
			ITrendRecordingObject2 trendRecording = (_trendStorageConfigurator as ITrendStorageConfigurator3)?.GetTrendStorageObject() as ITrendRecordingObject2;
			if (null != trendRecording)
			{
				_traceMgrPacketWorkingCopy = trendRecording.Packet;
			}
		}
	}
}
