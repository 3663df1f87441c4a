using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    internal sealed class CallNotifableSTCodeGenerator: AbstractNotifableSTCodeGenerator
    {
        private CallNotifiable _callNotifiable;
        #region object liftime
        internal CallNotifableSTCodeGenerator(CallNotifiable callNotifiable,
            IAlarmNotificationAction alarmNotificationAction,
            int iIndex,
            string stMessageGuidPragma,
            string stUniqueID,
            string stAlarmClassName)
            : base(alarmNotificationAction,
            callNotifiable, iIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _callNotifiable = callNotifiable;
        }
        #endregion
        private string GetErrorPositionPragma(int iIndexStructureComponentAssignment)
        {
            int iCombined = Utils.EditorPositionCalculator.CombineRows(_iIndex, iIndexStructureComponentAssignment);
            int iRow = APEnvironment.AdditionalParameterStructureTableColumns.GetColumnIndex(AdditionalParameterStructureProperty.Lvalue);
            EditorPosition ep = Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AdditionalComponent, iIndexStructureComponentAssignment, (byte)iRow);
            return Utils.GetErrorPositionPragma((EditorPosition)_iIndex | ep);
        }
        #region INotifableSTCodeGenerator Member
        protected override string MethodExecuteImplementationAction
        {
            get
            {
                StringBuilder sbImpl = new StringBuilder();

                sbImpl.AppendLine("{implicit on}");

                string stCallImpl = null;
                if (string.IsNullOrEmpty(_callNotifiable.FunctionblockInstance))
                {
                    if (CompilerVersions.GE_V35_3)
                    {
                        stCallImpl = Utils.GetCompileErrorPragma(Strings.IncompleteConfiguration_Error);
                    }
                    else
                    {
                        stCallImpl = Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error);
                    }
                }
                else
                {
                    string stErrorPragma = null;
                    string stAdditionalParameter = null;
                    if (string.IsNullOrEmpty(_callNotifiable.AdditionalParameterStructure))
                    {
                        // Yields AlarmManager.AlarmConstants.NULL as the third Execute argument.
                        stAdditionalParameter = string.Format("{0}AlarmConstants.NULL", "AlarmManager.");
                    }
                    else
                    {
                        /* #4266 */
                        stAdditionalParameter = "ADR(additionalParameters)";
                        // Component assignments are written before the Execute call so the
                        // structure is filled when its address is passed.
                        if ((null != _callNotifiable.StructureComponents)
                            && (0 < _callNotifiable.StructureComponents.Length))
                        {
                            for (int iStructureIndex = 0;
                                iStructureIndex < _callNotifiable.StructureComponents.Length;
                                iStructureIndex++)
                            {
                                stErrorPragma = GetErrorPositionPragma(iStructureIndex);
                                // Reset for each component so that a skipped optional component
                                // writes no line.
                                stCallImpl = null;
                                if (string.IsNullOrEmpty(_callNotifiable.StructureComponents[iStructureIndex].RValue))
                                {
                                    if (_callNotifiable.StructureComponents[iStructureIndex].Mandatory)
                                    {
                                        stCallImpl = Utils.GetPrecompileErrorPragma(Strings.MandatoryComponentEmpty_Error);
                                    }
                                }
                                else
                                {
                                    stCallImpl = string.Format("additionalParameters.{0} := {1}{2};",
                                        _callNotifiable.StructureComponents[iStructureIndex].LValue,
                                        stErrorPragma,
                                        _callNotifiable.StructureComponents[iStructureIndex].RValue);
                                }
                                if (null != stCallImpl)
                                {
                                    sbImpl.AppendFormat("{0}\t{1}\r\n{2}\r\n",
                                        _stMessageGuidPragma, stErrorPragma, stCallImpl);
                                }
                            }
                        }
                    }
                    // Overwrites stCallImpl with the call itself, for example
                    // fbNotify.Execute(eCurrTransition, itfAlarm, ADR(additionalParameters));.
                    stCallImpl = string.Format("{0}.Execute(eCurrTransition, itfAlarm, {1});",
                        _callNotifiable.FunctionblockInstance,
                        stAdditionalParameter);
                }
                // The call or error text is positioned at the action's ActionIdentifier cell
                // together with EditorPosition.UserProgram.
                string stErrorPragmaStatement = GetErrorPositionPragma(
                    AlarmNotificationActionProperty.ActionIdentifier,
                    EditorPosition.UserProgram);
                sbImpl.AppendFormat("{0}\t{1}{2}\r\n\r\n", 
                    _stMessageGuidPragma, stErrorPragmaStatement, stCallImpl);
                sbImpl.AppendLine("{implicit off}");
                                
                return sbImpl.ToString();
            }
        }
        protected override string NotifiableType
        {
            get { return "CallNotifiable"; }
        }
        protected override string FunctionBlockLocalVariables
        {
            get
            {
                /* #4266 */
                if (!string.IsNullOrEmpty(_callNotifiable.AdditionalParameterStructure))
                {
                    // Declares the additionalParameters variable that ADR(additionalParameters) in
                    // the body refers to; nothing is declared when no structure is configured.
                    string stErrorPragma = GetErrorPositionPragma(
                        AlarmNotificationActionProperty.ActionIdentifier, 
                        EditorPosition.UserProgram);
                    return (string.Format(
                        "{0}\t{1}\r\n" +
                        "additionalParameters : {2};\r\n",
                        _stMessageGuidPragma, stErrorPragma,
                         _callNotifiable.AdditionalParameterStructure));
                }
                return (string.Empty);
            }
        }
        #endregion
    }
}
