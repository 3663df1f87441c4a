namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>Notification action that sets a BOOL variable to TRUE.</summary>
    internal sealed class VariableNotifableSTCodeGenerator : AbstractNotifableSTCodeGenerator
    {
        private readonly VariableNotifiable _variableNotifiable;

        internal VariableNotifableSTCodeGenerator(VariableNotifiable variableNotifiable,
            IAlarmNotificationAction alarmNotificationAction,
            int iIndex,
            string stMessageGuidPragma,
            string stUniqueID,
            string stAlarmClassName)
            : base(alarmNotificationAction, variableNotifiable, iIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _variableNotifiable = variableNotifiable;
        }

        protected override string NotifiableType => "VariableNotifiable";

        protected override string MethodExecuteImplementationAction
        {
            get
            {
                // Variable "GVL.bAlarm" gives "GVL.bAlarm := TRUE;".
                string stAction = string.IsNullOrEmpty(_variableNotifiable.Variable)
                    ? Utils.GetCompileErrorPragma(Strings.IncompleteConfiguration_Error)
                    : string.Format("{0} := TRUE;", _variableNotifiable.Variable);
                // Errors in this statement are reported at the action's executable service cell.
                string stErrorPragma = GetErrorPositionPragma(AlarmNotificationActionProperty.ExecutableService, EditorPosition.None);
                return string.Format("{0}\t{1}{2}\r\n", _stMessageGuidPragma, stErrorPragma, stAction);
            }
        }
    }
}
