namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	/// <summary>
	/// The call types an alarm table's element passes its init function block (pElementCallParam^.iCallType),
	/// numbered in the order the calls were introduced.
	/// </summary>
	internal enum AlarmTableElementCallType
	{
		CT_INITIALIZE = 0,
		CT_DETERMINE_ACTIVE_ALARMS = 1,
		CT_UPDATE_ALARM_LIST = 2,
		CT_SET_ALARM_STATE = 3,
		CT_GET_STORAGE_COUNTER = 4,
		CT_INITIALIZE_REGISTER = 5,
		CT_COUNT_STORED_ALARMS = 6,
		CT_SET_ALARMS_AND_FILTER = 7,
		CT_SET_FILTER_CRITERIA = 8,
		CT_GET_STRING_APPROX_MEASURER = 9,
		CT_GET_ERROR_CODE = 10,
		CT_GET_SORT_HISTORIC_ALARMS_SUPPORT = 11,
		CT_GET_SUPPORT_FOR_MULTIPLE_DATABLOCKS = 12,
		CT_ON_CHANGE_OF_FILTER_CRITERIA = 13,
	}
}
