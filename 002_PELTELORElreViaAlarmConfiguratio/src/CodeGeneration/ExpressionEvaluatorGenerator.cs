/*
 * Generates the expression-evaluator function block for one alarm group, implementing
 * AlarmManager.IExpressionEvaluator, and serializes it as XML pou and method elements. Its IsTrue
 * method is a CASE over the alarm ID with one branch per alarm whose observation is an expression
 * observation of a listed type. Each branch assigns the observation's structured-text contribution
 * and switches to a hysteresis-aware expression while the alarm is active. When
 * CompilerVersions.GE_V35_13 is set, observations that need lazy variables get uniquely numbered
 * names, fixed in the constructor. The block declaration declares those names, and the method body
 * passes them back to the observations.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class ExpressionEvaluatorGenerator : OriginalDataSourceTypeGenerator
    {
        /// <summary>
        /// Shared by the declaration and the name attribute of the method element; the body writes
        /// the IsTrue assignments literally.
        /// </summary>
        private const string METHOD_IS_TRUE = "IsTrue";
        /// <summary>
        /// Format for lazy variable names; the index counts across the whole group, giving
        /// _tmpEval0, _tmpEval1 and so on.
        /// </summary>
        private const string LAZY_VARIABLE = "_tmpEval{0}";

        private AlarmGroupObject _alarmGroupObject;
        private AlarmEnumGenerator _alarmEnumGenerator;
        /// <summary>
        /// Cached IsTrue body; null until the first read.
        /// </summary>
        private string _stMethodIsTrueImplementation;

        /* #4510, for V3.5.13+ */
        private Dictionary<IExpressionObservation, IList<string>> _htExpressionLazyVariable;

        internal ExpressionEvaluatorGenerator(AlarmGroupObject alarmGroupObject,
            AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;
            _htExpressionLazyVariable = 
                new  Dictionary<IExpressionObservation, IList<string>>();
            // Must run before any code property is read, because the declaration, the IsTrue
            // declaration and the body all look names up in this map.
            UpdateRequiredLazyVariables();
        }
        /// <summary>
        /// The body holds at least the CASE frame whenever the group's Alarms array is non-null, so
        /// this is false only when Alarms is null.
        /// </summary>
        internal bool ContainsCode
        {
            get
            {
                return (!string.IsNullOrEmpty(MethodIsTrueImplementation));
            }
        }
        
        internal string ExpressionEvaluatorFbName
        {
            get
            {
                // For a group named Group1 this gives __Alm_Group1_ExpressionEvaluator.
                return (string.Format(
                    "{0}{1}_ExpressionEvaluator", 
                    "__Alm_",
                    _alarmGroupObject.MetaObject.Name));
            }
        }
        private string ExpressionEvaluatorFbDeclaration
        {
            get
            {
                StringBuilder stb = new StringBuilder();
                stb.AppendFormat(
"{{implicit on}}\r\n" +
"{0}\r\n{1}" +
"FUNCTION_BLOCK {2} IMPLEMENTS {3}IExpressionEvaluator\r\n" +
"{{implicit off}}\r\n",
                CompatibilityOriginalDataserverTypeAttribute,
                _alarmGroupObject.MessageGuidPragma,
                ExpressionEvaluatorFbName,
                "AlarmManager.");
                // Lazy variables become instance members of the block, each in its own VAR block
                // typed __LAZY, in alarm order; names _tmpEval0 and _tmpEval1 give two separate
                // VAR ... END_VAR sections.
                if (CompilerVersions.GE_V35_13)
                {
                    // #4510, local variables per instance
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    if (null != alarms)
                    {
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            if (alarms[i].ObservationType is IExpressionObservation expressionObservation)
                            {
                                // Expression alarms with no map entry, such as those needing no
                                // lazy variables, add nothing here.
                                _htExpressionLazyVariable.TryGetValue(expressionObservation, out IList<string> lstLazyVariableNames);
                                if (null != lstLazyVariableNames)
                                {
                                    foreach (string stLazyVariableName in lstLazyVariableNames)
                                    {
                                        stb.Append($"VAR \r\n{stLazyVariableName}: __LAZY;\r\nEND_VAR\r\n");
                                    }
                                }
                            }
                        }
                    }
                }
                return (stb.ToString());
            }
        }
        private string ExpressionEvaluatorFbImplementation
        {
            get
            {
                return string.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
            }
        }
        private string MethodIsTrueDeclaration
        {
            get
            {
                /* #4510, {attribute 'use_instance_lazy'} */
                NamespacePrefixedLibraryIdentifiers namespacePrefixedLibraryIdentifiers = new NamespacePrefixedLibraryIdentifiers();
                StringBuilder stb = new StringBuilder();
                // The attribute is written only when at least one observation received lazy
                // variable names.
                if (CompilerVersions.GE_V35_13 && _htExpressionLazyVariable.Count > 0)
                {
                    stb.AppendLine("{attribute 'use_instance_lazy'}");
                }
                // eCurrState is compared in the body with AlarmState.Active to choose between the
                // hysteresis expression and the plain one.
                stb.AppendFormat(
"{0}" +
"METHOD {1} : BOOL\r\n" + 
"VAR_INPUT\r\n" +
"\tuiID\t: {2}{3};\r\n" +
"\teCurrState : {4};\r\n" +
"END_VAR\r\n",
_alarmGroupObject.MessageGuidPragma, METHOD_IS_TRUE,
"AlarmManager.", "ALARM_ID",
namespacePrefixedLibraryIdentifiers.AlarmState);
                return (stb.ToString());
            }
        }
        private string MethodIsTrueImplementation
        {
            get
            {
                if (null == _stMethodIsTrueImplementation)
                {
                    StringBuilder sbImplementation = new StringBuilder();
                    IEditorPositionCalculator editorPositionCalculator = 
                        new EditorPositionCalculator();
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    if (null != alarms)
                    {
                        string stAlarmEnumName = _alarmEnumGenerator.EnumName;
                        if (CompilerVersions.GE_V35_5)
                        {
                            sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);
                        }
                        sbImplementation.AppendLine("CASE uiID OF");
                        for (int i = 0; i < alarms.Length; i++)
                        {
                             // Observation types not listed in the switch keep this initial value;
                             // for listed types the value also serves as the base of the error
                             // position.
                             EditorPosition editorPositionStart = (EditorPosition)0;
                            IObservationType observationType = alarms[i].ObservationType;
                            if (observationType is IExpressionObservation expressionObservation )
                            {
                                switch (observationType.Type)
                                {
                                case ObservationType.Boolean:
                                    editorPositionStart = (EditorPosition)(102);
                                    break;
                                case ObservationType.Numeric:
                                    editorPositionStart = (EditorPosition)(105);
                                    break;
                                case ObservationType.NumericArray:
                                    editorPositionStart = (EditorPosition)(109);
                                    break;
                                case ObservationType.BitString:
                                    editorPositionStart = (EditorPosition)(113);
                                    break;
                                case ObservationType.String:
                                    editorPositionStart = (EditorPosition)(119);
                                    break;
                                default:
                                    break;
                                }
                                // Only alarms whose start position differs from
                                // EditorPosition.None get a CASE branch.
                                if (EditorPosition.None != editorPositionStart
                                    && null != expressionObservation)
                                {
                                    // Null when the observation has no hysteresis support; in that
                                    // case only the plain expression is assigned.
                                    IHysteresisSupportingObservation hysteresisSupportingObservation = expressionObservation as IHysteresisSupportingObservation;
                                    sbImplementation.AppendLine(string.Format("{0}.{1} : ",
                                        stAlarmEnumName,
                                        _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                                    // The relative position combines the alarm ID's hash with the
                                    // Observation column index, so positions produced by the
                                    // observation point at that alarm's cell; the byte cast keeps
                                    // only the low eight bits of the index.
                                    int iColumnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Observation);
                                    EditorPosition editorPositionRelative = editorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarm, alarms[i].ID.GetHashCode(), (byte)iColumnIndex);
                                    string stExpression = null; // may fail
                                    string stExpressionWithHysteresis = null; // optional
                                    string stErrorPragma = null;
                                    IList<string> lstLazyVariableNames = null; // optional #4510
                                    try
                                    {
                                        /* #4510, attribute 'use_instance_lazy' */
                                        if (CompilerVersions.GE_V35_13 
                                            && expressionObservation is IExpressionObservation3 oExpressionObservation3
                                            && oExpressionObservation3.RequiredLazyVariables() > 0)
                                        {
                                            // One name list per observation is shared by the
                                            // expression, the hysteresis expression and the lazy
                                            // assignments, so all three refer to the same
                                            // variables.
                                            if (_htExpressionLazyVariable.TryGetValue(expressionObservation, out lstLazyVariableNames))
                                            {
                                                stExpression = oExpressionObservation3.GetLanguageModelContribution(
                                                    _alarmGroupObject.MessageGuidPragma,
                                                    editorPositionRelative,
                                                    lstLazyVariableNames);
                                            }
                                        }
                                        else
                                        {
                                            stExpression = expressionObservation.GetLanguageModelContribution(
                                                _alarmGroupObject.MessageGuidPragma,
                                                editorPositionRelative);
                                        }
                                        // The hysteresis expression follows the same choice: the
                                        // lazy-variable overload is used under GE_V35_13 when the
                                        // hysteresis interface needs lazy variables, and the plain
                                        // overload otherwise.
                                        if (null != hysteresisSupportingObservation)
                                        {
                                            /* #4510, attribute 'use_instance_lazy' */
                                            if (CompilerVersions.GE_V35_13
                                                && hysteresisSupportingObservation is IHysteresisSupportingObservation2 oHystObservation2
                                                && oHystObservation2.RequiredLazyVariables() > 0)
                                            {
                                                if (_htExpressionLazyVariable.TryGetValue(expressionObservation, out lstLazyVariableNames))
                                                {
                                                    stExpressionWithHysteresis = oHystObservation2.GetHysteresisConsideringExpression(
                                                        _alarmGroupObject.MessageGuidPragma,
                                                        editorPositionRelative,
                                                        lstLazyVariableNames);
                                                }
                                            }
                                            else
                                            {
                                                stExpressionWithHysteresis =
                                                    hysteresisSupportingObservation.GetHysteresisConsideringExpression(
                                                        _alarmGroupObject.MessageGuidPragma,
                                                        editorPositionRelative);
                                            }
                                        }
                                    }
                                    catch (IncompleteConfigurationException ex)
                                    {
                                        long lErrorMessageEditorPosition = (long)editorPositionStart |
                                            (long)editorPositionRelative;
                                        if (EditorPosition.None != ex.EditorPosition)
                                        {
                                            lErrorMessageEditorPosition = 
                                                (long)ex.EditorPosition |
                                                (long)editorPositionRelative;
                                        }
                                        stErrorPragma = Utils.GetErrorPositionPragma((EditorPosition)lErrorMessageEditorPosition) 
                                            + Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error);
                                    }
                                    if (null == stErrorPragma)
                                    {
                                        /* #4510: AssignLazyVariables to preincrement ROT_ENUM event output */
                                        if (null != lstLazyVariableNames)
                                        {
                                            // Lazy assignments must come before the IsTrue
                                            // statements; the expression interface takes
                                            // precedence over the hysteresis one when it needs
                                            // lazy variables.
                                            if (expressionObservation is IExpressionObservation3 oExpressionObservation3
                                                && oExpressionObservation3.RequiredLazyVariables() > 0)
                                            {
                                                sbImplementation.Append(oExpressionObservation3.GetLanguageModelAssignLazyVariables(
                                                    _alarmGroupObject.MessageGuidPragma,
                                                    editorPositionRelative,
                                                    lstLazyVariableNames));
                                            }
                                            else 
                                                if (hysteresisSupportingObservation is IHysteresisSupportingObservation2 oHystObservation2)
                                            {
                                                sbImplementation.Append(oHystObservation2.GetLanguageModelAssignLazyVariables(
                                                    _alarmGroupObject.MessageGuidPragma,
                                                    editorPositionRelative,
                                                    lstLazyVariableNames));
                                            }
                                        }
                                        // For expression x > 10 with hysteresis x > 8 the branch
                                        // reads IF eCurrState = AlarmManager.AlarmState.Active
                                        // THEN IsTrue := x > 8; ELSE IsTrue := x > 10; END_IF.
                                        if (!string.IsNullOrEmpty(stExpressionWithHysteresis))
                                        {
                                            sbImplementation.AppendLine(string.Format("IF eCurrState = {0}AlarmState.Active THEN", "AlarmManager."));
                                            sbImplementation.AppendLine(string.Format("\tIsTrue := {0};", stExpressionWithHysteresis));
                                            sbImplementation.AppendLine("ELSE");
                                        }
                                        sbImplementation.AppendLine(string.Format("\tIsTrue := {0};", stExpression));
                                        if (!string.IsNullOrEmpty(stExpressionWithHysteresis))
                                        {
                                            sbImplementation.AppendLine("END_IF");
                                        }
                                    }
                                    else
                                    {
                                        sbImplementation.AppendLine(stErrorPragma);
                                    }
                                }
                            }
                        }
                        // The CASE is closed even if no branch was emitted.
                        sbImplementation.AppendLine("END_CASE;");
                    }
                    // The body is cached even when nothing but the frame was written, so later
                    // reads never rebuild it; changes to the group's alarms after the first read
                    // are not picked up.
                    _stMethodIsTrueImplementation = sbImplementation.ToString();
                }
                return _stMethodIsTrueImplementation;
            }
        }

        /// <summary>
        /// add library informations to to the xml code: POU and Method declaration, implementation
        /// </summary>
        /// <param name="codeTables">expression evaluator code may contain string constants
        ///     null, write the implementation directly
        ///     not null, add a code table and reference it by index</param>
        /// <returns>generated xml code, empty if there is no implementation</returns>
        internal string GenerateCode(
            List<List<string>> codeTables)
        {
            // Returns empty only when Alarms is null, as described for ContainsCode.
            if (string.IsNullOrEmpty(MethodIsTrueImplementation))
            {
                return string.Empty;
            }
            StringWriter sw = null;
            XmlTextWriter xmlwriter = null;
            try
            {
                sw = new StringWriter();
                xmlwriter = new XmlTextWriter(sw);
                xmlwriter.WriteStartElement("pou");
                xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.ExpressionEvaluatorGuid.ToString());
                xmlwriter.WriteAttributeString("name", ExpressionEvaluatorFbName);

                xmlwriter.WriteStartElement("interface");
                // WriteString escapes XML special characters in these two attribute texts, whereas
                // WriteRaw inserts the declaration unchanged. AttributeNoPrecompileChecks is empty
                // unless GE_V35_8 is set.
                xmlwriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);
                xmlwriter.WriteRaw(ExpressionEvaluatorFbDeclaration);
                xmlwriter.WriteEndElement(); // interface

                xmlwriter.WriteStartElement("body");
                xmlwriter.WriteRaw(ExpressionEvaluatorFbImplementation);
                xmlwriter.WriteEndElement(); // body

                xmlwriter.WriteEndElement(); // pou

                xmlwriter.WriteStartElement("method");
                // The method is tied to the block by repeating ExpressionEvaluatorGuid as pou-id.
                xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodIsTrueGuid.ToString());
                xmlwriter.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.ExpressionEvaluatorGuid.ToString());
                xmlwriter.WriteAttributeString("name", METHOD_IS_TRUE);

                xmlwriter.WriteStartElement("interface");
                xmlwriter.WriteRaw(MethodIsTrueDeclaration);
                xmlwriter.WriteEndElement(); // interface

                // When codeTables is null the body is written inline; otherwise it is stored as a
                // new string table and referenced by index.
                Utils.AddMethodImplementation(MethodIsTrueImplementation, xmlwriter, codeTables);

                xmlwriter.WriteEndElement(); // method
            }
            finally
            {
                if (null != xmlwriter)
                {
                    xmlwriter.Close();
                }
                if (null != sw)
                {
                    sw.Close();
                }
            }            
            return sw.ToString();
        }

        /// <summary>
        /// #4510
        /// </summary>
        private void UpdateRequiredLazyVariables()
        {
            // Clearing makes the map depend only on the current alarms.
            _htExpressionLazyVariable.Clear();
            IAlarm[] alarms = _alarmGroupObject.Alarms;
            if (null != alarms 
                && CompilerVersions.GE_V35_13)
            {
                // A single counter across all alarms keeps names unique within the block: alarms
                // needing 2 and then 1 lazy variables get _tmpEval0 and _tmpEval1, then _tmpEval2.
                int iEvalCount = 0;
                for (int i = 0; i < alarms.Length; i++)
                {
                    if (alarms[i].ObservationType is IExpressionObservation alarmExpressionObservation)
                    {
                        IExpressionObservation3 expressionObservation3
                             = alarmExpressionObservation as IExpressionObservation3;
                        IHysteresisSupportingObservation2 hysteresisSupportingObservation2
                            = alarmExpressionObservation as IHysteresisSupportingObservation2;
                        // The expression interface wins; the hysteresis interface is asked only
                        // when the expression side needs no lazy variables, the same precedence
                        // the body uses when it emits lazy assignments.
                        if (null != expressionObservation3
                            && expressionObservation3.RequiredLazyVariables() > 0)
                        {
                            IList<string> lstTempVariableNames = new List<string>();
                            for (int j = 0; j < (int)expressionObservation3.RequiredLazyVariables(); j++)
                            {
                                lstTempVariableNames.Add(string.Format(LAZY_VARIABLE, iEvalCount));
                                iEvalCount++;
                            }
                            // Dictionary.Add throws if an equal observation is already a key, for
                            // example when two alarms share one observation object.
                            _htExpressionLazyVariable.Add(alarmExpressionObservation, lstTempVariableNames);
                        }
                        else if (null != hysteresisSupportingObservation2
                            && hysteresisSupportingObservation2.RequiredLazyVariables() > 0)
                        {
                            IList<string> lstTempVariableNames = new List<string>();
                            for (int j = 0; j < (int)hysteresisSupportingObservation2.RequiredLazyVariables(); j++)
                            {
                                lstTempVariableNames.Add(string.Format(LAZY_VARIABLE, iEvalCount));
                                iEvalCount++;
                            }
                            _htExpressionLazyVariable.Add(alarmExpressionObservation, lstTempVariableNames);
                        }
                    }
                }
            }
        }
    }
}
