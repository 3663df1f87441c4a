/*
 * Produces the Execute method of a notification action that runs an external command through
 * AlarmManager.SysProcess. The command line is the executable followed by space-separated
 * parameters, written into the local stCmd that MethodExecuteLocalVariables declares. Conditional
 * compilation puts a compile error in place of the call when SysProcessExecuteCommand is not
 * defined.
 */
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    internal sealed class ExecuteNotifableSTCodeGenerator: 
        AbstractNotifableSTCodeGenerator
    {
        private ExecuteNotifiable _executeNotifiable;
        #region object liftime
        internal ExecuteNotifableSTCodeGenerator(ExecuteNotifiable executeNotifiable,
            IAlarmNotificationAction alarmNotificationAction,
            int iIndex,
            string stMessageGuidPragma,
            string stUniqueID,
            string stAlarmClassName) 
            : base(alarmNotificationAction, 
            executeNotifiable, iIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _executeNotifiable = executeNotifiable;
        }
        #endregion

        #region INotifableSTCodeGenerator Member
        protected override string MethodExecuteLocalVariables
        {
            get
            {
                // result receives the call's status through ADR(result), and stCmd holds the
                // assembled command line.
                return (string.Format("result : {0}SysTypes.RTS_IEC_RESULT;\r\nstCmd : STRING(255);", "AlarmManager."));
            }
        }
        protected override string MethodExecuteImplementationAction
        {
            get
            {
                string stSysProcessImplementation = null;
                if (string.IsNullOrEmpty(_executeNotifiable.Executable))
                {
                    if (CompilerVersions.GE_V35_3)
                    {
                        stSysProcessImplementation = Utils.GetCompileErrorPragma(Strings.IncompleteConfiguration_Error);
                    }
                    else
                    {
                        stSysProcessImplementation = Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error);
                    }
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{IF defined(pou:AlarmManager.SysProcess.SysProcessExecuteCommand)}");
                    // Executable tool with parameters -v and x gives stCmd := 'tool -v x'; null
                    // Parameters leave only the executable.
                    sb.Append("stCmd := '");
                    sb.Append(_executeNotifiable.Executable);
                    if (null != _executeNotifiable.Parameters)
                    {
                        for (int i = 0; i < _executeNotifiable.Parameters.Length; i++)
                        {
                            sb.Append(' ').Append(_executeNotifiable.Parameters[i]);
                        }
                    }
                    sb.AppendLine("';");
                    sb.AppendLine("AlarmManager.SysProcess.SysProcessExecuteCommand(stCmd, ADR(result));");
                    sb.AppendLine("{ELSE}");
                    sb.AppendLine(Utils.GetCompileErrorPragma(Strings.ExecuteNotSupported_Error));
                    sb.AppendLine("{END_IF}");
                    stSysProcessImplementation = sb.ToString();
                }
                // The statement is positioned at the ActionIdentifier cell together with
                // EditorPosition.SysProcess.
                string stErrorPragmaStatement = GetErrorPositionPragma(
                    AlarmNotificationActionProperty.ActionIdentifier,
                    EditorPosition.SysProcess);
                return string.Format("{0}\t{1}\r\n{2}\r\n", 
                    _stMessageGuidPragma, stErrorPragmaStatement,
                    stSysProcessImplementation);
            }
        }
        protected override string NotifiableType
        {
            get { return "ExecuteNotifiable"; }
        }

        #endregion
    }
}
