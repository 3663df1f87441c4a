/*
 * Maps an alarm notification action to the ST code generator that matches the runtime type of its
 * Executable, through a single lazily created instance. VariableNotifiable, CallNotifiable and
 * ExecuteNotifiable each get their own generator built from the same five arguments. Any other
 * Executable, including null, yields null, which AlarmClassSTCodeGenerator skips when collecting
 * generators.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  //---------------------------------------------------------------------------
  // AlarmNotifableSTCodeGeneratorFactory
  //---------------------------------------------------------------------------
  internal sealed class AlarmNotifableSTCodeGeneratorFactory
  {
    #region fields
    /// <summary>
    /// Created on the first read of Instance and reused afterwards; the private constructor leaves
    /// Instance as the only way to obtain it.
    /// </summary>
    private static AlarmNotifableSTCodeGeneratorFactory _instance; 
    #endregion

    #region constructors
    private AlarmNotifableSTCodeGeneratorFactory(){}
    #endregion

    #region properties
    internal static AlarmNotifableSTCodeGeneratorFactory Instance
    {
      get
      {
        if (_instance == null)
          _instance = new AlarmNotifableSTCodeGeneratorFactory();

        return _instance;
      }
    } 
    #endregion

    #region methods
    /// <summary>
    /// The type tests run in the order variable, call, execute, and the first match wins, so a
    /// subtype of VariableNotifiable is handled as a variable notifiable.
    /// </summary>
    internal IAlarmNotifableSTCodeGenerator GetAlarmNotifableSTCodeGenerator(IAlarmNotificationAction alarmNotificationAction, 
                                                                            int iRowIndex, 
                                                                            string stMessageGuidPragma, 
                                                                            string stUniqueID,
                                                                            string stAlarmClassName)
    {
      // The action itself must not be null, since Executable is read without a check.
      IAlarmNotifiable notifiable = alarmNotificationAction.Executable;

      IAlarmNotifableSTCodeGenerator codeGenerator = null;

      VariableNotifiable asVariable = notifiable as VariableNotifiable;
      if (asVariable == null)
      {
        CallNotifiable asCall = notifiable as CallNotifiable;
        if (asCall == null)
        {
          ExecuteNotifiable asExecute = notifiable as ExecuteNotifiable;
          if (asExecute != null)
          {
            codeGenerator = new ExecuteNotifableSTCodeGenerator(asExecute, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
          }
        }
        else
        {
          codeGenerator = new CallNotifableSTCodeGenerator(asCall, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
        }
      }
      else
      {
        codeGenerator = new VariableNotifableSTCodeGenerator(asVariable, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
      }

      return codeGenerator;
    }

    #endregion
  }
}
