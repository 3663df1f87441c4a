using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>
    /// Generates the function block of a notification action: it implements
    /// AlarmManager.IAlarmNotifiable; its Execute method carries out the action on the action's
    /// transitions, unless the deactivation expression is TRUE.
    /// </summary>
    internal abstract class AbstractNotifableSTCodeGenerator : IAlarmNotifableSTCodeGenerator
    {
        private const string METHOD_EXECUTE = "Execute";

        protected readonly IAlarmNotificationAction _alarmNotificationAction;
        protected readonly AbstractNotifiable _notifiable;
        /// <summary>
        /// Row of the action in the notification table, used only to compute error positions.
        /// </summary>
        protected readonly int _iIndex;
        protected readonly string _stMessageGuidPragma;
        protected readonly string _stUniqueID;
        protected readonly string _stAlarmClassName;

        protected AbstractNotifableSTCodeGenerator(IAlarmNotificationAction alarmNotificationAction, AbstractNotifiable notifiable, int iIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
        {
            _alarmNotificationAction = alarmNotificationAction;
            _notifiable = notifiable;
            _iIndex = iIndex;
            _stMessageGuidPragma = stMessageGuidPragma;
            _stUniqueID = stUniqueID;
            _stAlarmClassName = stAlarmClassName;
        }

        /// <summary>"VariableNotifiable", "ExecuteNotifiable" or "CallNotifiable".</summary>
        protected abstract string NotifiableType { get; }

        /// <summary>The statements that carry out the action.</summary>
        protected abstract string MethodExecuteImplementationAction { get; }

        protected virtual string MethodExecuteLocalVariables => string.Empty;

        protected virtual string FunctionBlockLocalVariables => string.Empty;

        /// <summary>
        /// Class "Err", type "VariableNotifiable" and unique ID "_3" give
        /// "__Alm_Err_VariableNotifiable_3"; the unique ID follows without a separator.
        /// </summary>
        public string FbName => string.Format("__Alm_{0}_{1}{2}", _stAlarmClassName, NotifiableType, _stUniqueID);

        /// <summary>
        /// Depends only on the argument, not on _iIndex; 2 gives "gen_Notifiable2".
        /// </summary>
        public string GetInstanceName(int iIndex) => string.Format("gen_Notifiable{0}", iIndex);

        /// <summary>The position of the action's cell of the property, ORed with the position inside it.</summary>
        protected string GetErrorPositionPragma(AlarmNotificationActionProperty property, EditorPosition position)
        {
            // The column layout depends on the number of transitions, so the shared column table
            // is set up for this action before every lookup.
            APEnvironment.AlarmNotificationTableColumns.Initialize(_alarmNotificationAction.StateGraph.Transitions.Length);
            int iColumn = APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(property);
            // A property without a column falls back to column 0.
            if (iColumn < 0)
                iColumn = 0;
            EditorPosition cell = Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotification, _iIndex, (byte)iColumn);
            // The inner position is ORed into the cell's position; the callers here pass
            // EditorPosition.None.
            return Utils.GetErrorPositionPragma((EditorPosition)((long)cell | (long)position));
        }

        private string FbDeclaration => string.Format(
            "{0}FUNCTION_BLOCK {1} IMPLEMENTS AlarmManager.IAlarmNotifiable\r\nVAR\r\n{2}END_VAR\r\n",
            _stMessageGuidPragma, FbName, FunctionBlockLocalVariables);

        /// <summary>
        /// Execute always takes the current transition and the alarm as inputs and returns BOOL,
        /// and its local VAR block is written even when empty.
        /// </summary>
        private string MethodExecuteDeclaration => string.Format(
            "{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\teCurrTransition : AlarmManager.AlarmTransition;\r\n\titfAlarm : AlarmManager.IAlarm;\r\nEND_VAR\r\nVAR\r\n{2}\r\nEND_VAR\r\n",
            _stMessageGuidPragma, METHOD_EXECUTE, MethodExecuteLocalVariables);

        private string MethodExecuteImplementation
        {
            get
            {
                var sb = new StringBuilder();
                AlarmTransition[] transitions = _alarmNotificationAction.StateGraph.Transitions;
                // No transitions gives FALSE, so the action never runs. NormalToActive and
                // ActiveToNormal give "eCurrTransition =
                // AlarmManager.AlarmTransition.NormalToActive OR eCurrTransition =
                // AlarmManager.AlarmTransition.ActiveToNormal", so the C# enum names must match
                // the library's.
                string stCondition = transitions.Length == 0
                    ? "FALSE"
                    : string.Join(" OR ", transitions.Select(t => string.Format("eCurrTransition = AlarmManager.AlarmTransition.{0}", t)));
                if (!string.IsNullOrEmpty(_alarmNotificationAction.Deactivation))
                {
                    stCondition = string.Format("({0}) AND NOT ({1}{2})", stCondition,
                        GetErrorPositionPragma(AlarmNotificationActionProperty.Deactivation, EditorPosition.None), _alarmNotificationAction.Deactivation);
                }
                sb.AppendFormat("IF {0} THEN\r\n", stCondition);
                sb.Append(MethodExecuteImplementationAction);
                // TRUE is returned only when the action ran; otherwise Execute keeps its default
                // FALSE.
                sb.AppendLine("\tExecute := TRUE;");
                sb.AppendLine("END_IF");
                return sb.ToString();
            }
        }

        public string GenerateCode(List<List<string>> codeTables)
        {
            var sw = new StringWriter();
            // The two elements are written as sibling fragments without a root element, and
            // WriteRaw inserts the declaration text unescaped.
            using (var writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id", _notifiable.LanguageModelData.FbGuid.ToString());
                writer.WriteAttributeString("name", FbName);
                writer.WriteStartElement("interface");
                writer.WriteRaw(FbDeclaration);
                writer.WriteEndElement(); // interface
                writer.WriteStartElement("body");
                writer.WriteRaw(string.Format("{0};\n", _stMessageGuidPragma));
                writer.WriteEndElement(); // body
                writer.WriteEndElement(); // pou

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _notifiable.LanguageModelData.MethodExecuteGuid.ToString());
                // pou-id links this method to the block written above.
                writer.WriteAttributeString("pou-id", _notifiable.LanguageModelData.FbGuid.ToString());
                writer.WriteAttributeString("name", METHOD_EXECUTE);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodExecuteDeclaration);
                writer.WriteEndElement(); // interface
                Utils.AddMethodImplementation(MethodExecuteImplementation, writer, codeTables);
                writer.WriteEndElement(); // method
            }
            // Read after the using block, so disposing the writer has flushed everything into sw.
            return sw.ToString();
        }
    }
}
