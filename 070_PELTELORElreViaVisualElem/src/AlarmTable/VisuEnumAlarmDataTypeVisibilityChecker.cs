/*
 * Decides whether alarm table enum entries are visible by checking "Name,>=,limit" rules against
 * the largest message count and latch variable count. Initialize computes both counts, and
 * IsVisible must follow it, since both fields stay 0 until then. Without an application the counts
 * are fixed at 1 and 2. Otherwise the first alarm configuration in a named data source's browse
 * results decides. Failing that, the counts are the maxima over the alarm groups' first alarms and
 * over the remote devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.DataSourcesObject.Provider;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	[TypeGuid("{616204A5-439C-4A80-8D64-A215B53435F4}")]
	internal sealed class VisuEnumAlarmDataTypeVisibilityChecker : IDynamicEnumMemberVisibilityChecker
	{
		private int _iMaxCountMessages;
		private int _iMaxCountLatchVariables;

		public void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree)
		{
			AlarmTableComplexElementDelegate elemDelegate = new AlarmTableComplexElementDelegate();
			elemDelegate.Initialize(visualElem);
			string stAlarmGroups = elemDelegate.GetAlarmGroups();
			IMetaObject moVisu = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdVisu);
			// Parses the visualization's meta object to find the application that holds the alarm
			// configuration.
			IMetaObjectStub mosApplication = elemDelegate.GetAlarmConfigurationContainingApplication(moVisu);
			IAlarmManagerToolkit toolkit = APEnvironment.CreateAlarmManagerToolkit();
			if (mosApplication == null)
			{
				_iMaxCountMessages = 1;
				_iMaxCountLatchVariables = 2;
				return;
			}

			// The data source path is tried only when m_sDatasource holds a non-empty string.
			IVisualElemMember dataSourceMember = visualElem.GetVisualElemMember("m_sDatasource");
			if (dataSourceMember != null)
			{
				string stDataSource = dataSourceMember.Value as string;
				if (!string.IsNullOrEmpty(stDataSource))
				{
					List<IObject> objects = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(mosApplication.ProjectHandle, typeof(IDataSourcesObject), mosApplication.ObjectGuid);
					// Continues only when exactly one data sources container exists below the
					// application. Its data sources are then matched by exact, case-sensitive
					// name.
					if (objects != null && objects.Count == 1)
					{
						objects = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllObjects(mosApplication.ProjectHandle, typeof(IDataSourceObject), objects[0].MetaObject.ObjectGuid);
						if (objects != null)
						{
							IObject matchingObject = objects.FirstOrDefault(obj => obj.MetaObject.Name.Equals(stDataSource));
							IDataSourceObject dataSource = matchingObject as IDataSourceObject;
							if (dataSource != null)
							{
								IEnumerable<IAdditionalBrowseInfo> browseInfos = dataSource.LastAdditionalBrowseInfoResult;
								if (browseInfos != null)
								{
									foreach (IAdditionalBrowseInfo browseInfo in browseInfos)
									{
										IAlarmConfigInfo alarmConfigInfo = browseInfo as IAlarmConfigInfo;
										if (alarmConfigInfo != null)
										{
											// The first alarm configuration found decides both
											// counts and returns at once, so groups and remote
											// devices are not evaluated.
											_iMaxCountMessages = alarmConfigInfo.CountMessages;
											_iMaxCountLatchVariables = alarmConfigInfo.CountLatchVariables;
											return;
										}
									}
								}
							}
						}
					}
				}
			}

			IAlarmGroupObject[] alarmGroups = null;
			bool bFlag = false;
			// A returned error is reported, but evaluation continues with whatever groups came
			// back.
			string stError = toolkit.DetermineAlarmGroups(stAlarmGroups, mosApplication, out alarmGroups, out bFlag);
			if (!string.IsNullOrEmpty(stError))
				APEnvironment.MessageService.Error(stError, string.Empty);

			_iMaxCountMessages = 0;
			_iMaxCountLatchVariables = 0;
			if (alarmGroups != null)
			{
				foreach (IAlarmGroupObject alarmGroup in alarmGroups)
				{
					IAlarm[] alarms = alarmGroup.Alarms;
					// Only each group's first alarm is considered. For example, first alarms with
					// 2 and 3 messages give a message count of 3.
					if (alarms != null && alarms.Length != 0)
					{
						IAlarm3 alarm = alarms[0] as IAlarm3;
						if (alarm != null)
						{
							_iMaxCountMessages = Math.Max(_iMaxCountMessages, alarm.CountMessages);
							_iMaxCountLatchVariables = Math.Max(_iMaxCountLatchVariables, alarm.CountLatchVariables);
						}
					}
				}
			}

			int iRemoteLatchVariables = 0;
			// Starting at 1 keeps the message count at 1 or more on this path, while the latch
			// variable count may stay 0.
			int iRemoteMessages = 1;
			if (CompilerVersions.GE_V35_16)
			{
				// Only the first remote alarms object below the application is read, and only when
				// CompilerVersions.GE_V35_16 is true.
				IRemoteAlarmsObject remoteAlarms = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(mosApplication.ProjectHandle, mosApplication.ObjectGuid).FirstOrDefault();
				if (remoteAlarms != null && remoteAlarms.RemoteDevices != null)
				{
					foreach (IRemoteDevice remoteDevice in remoteAlarms.RemoteDevices)
					{
						iRemoteLatchVariables = Math.Max(iRemoteLatchVariables, remoteDevice.AlarmConfiguration.CountLatchVariables);
						iRemoteMessages = Math.Max(iRemoteMessages, remoteDevice.AlarmConfiguration.CountAlarmMessages);
					}
				}
			}
			_iMaxCountLatchVariables = Math.Max(_iMaxCountLatchVariables, iRemoteLatchVariables);
			_iMaxCountMessages = Math.Max(_iMaxCountMessages, iRemoteMessages);
		}

		/// <summary>
		/// For example, "CountMessageColumns,&gt;=,3" with a maximum of 2 messages is hidden.
		/// Strings of any other shape, other operators or names, and non-numeric limits all leave
		/// the entry visible. Parts are not trimmed, so "CountMessageColumns, &gt;=, 3" fails the
		/// "&gt;=" test and the entry stays visible.
		/// </summary>
		public bool IsVisible(string stVisibleIfAttributeValue)
		{
			bool bVisible = true;
			string[] parts = stVisibleIfAttributeValue.Split(new char[] { ',' });
			if (parts.Length == 3 && ">=".Equals(parts[1]))
			{
				int iLimit;
				if ("CountMessageColumns".Equals(parts[0]) && int.TryParse(parts[2], out iLimit))
					bVisible = _iMaxCountMessages >= iLimit;
				if ("CountLatchVars".Equals(parts[0]) && int.TryParse(parts[2], out iLimit))
					bVisible = _iMaxCountLatchVariables >= iLimit;
			}
			return bVisible;
		}
	}
}
