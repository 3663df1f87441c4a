/*
 * Generates the structured-text source for an alarm group's value provider function block and
 * wraps it in XML. The output has a POU named after the group that implements
 * AlarmManager.IValueProvider, plus a GetValue method: for an alarm ID and a
 * ConfigurableExpression selector, it copies the observed expression or latch variable into a
 * caller buffer and returns its type class. Under CompilerVersions.GE_V35_15, GetValue only
 * dispatches, and the assignments are emitted into extra GetValueN methods of at most 100 entries
 * each. Older versions inline the assignments and declare the tempVar locals in GetValue itself.
 * Entries are numbered in one fixed order (observations first, then latch variable 1, 2, and so
 * on), and both the dispatch and the GetValueN methods must walk the alarms in that order so that
 * entry k lands in method k/100 at label k%100. GenerateCode is the entry point; the GetValue body
 * is built once on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

// using _3S.ElreVia.APEnvironment; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.CmpAlarmConfigCtrl; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.AlarmGroupControl.CodeGeneration; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.DocXmlPlugin; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.ErrorPragmas; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.LibraryManagement; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.LibraryServices; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.TargetSettings; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    ///<summary>
    /// Manages text creation for value provider.
    ///</summary>
    /// <remarks>
    /// <para>The <see cref="MethodGetValueImplementation"/> contains:</para>
    /// <code>uiID = {alarm id}: eWhichValue == AlarmManager.ConfigurableExpression.(ObservedExpression | LatchVar1 | LatchVar2)
    /// observedExpression := __POS_INFO( ... <![CDATA[<= represents line break]]>
    /// tempVar{observedExpressionIndex} := observedExpression;
    /// iSize := MIN(iBufferSize, SIZEOF(observedExpression));
    /// AlarmManager.SysMem.SysMemCpy(pByBuffer , ADR(tempVar{observedExpressionIndex}), INT_TO_UDINT(iSize));
    /// GetValue := __TYPEOF(observedExpression);</code>
    /// </remarks>
    internal sealed class ValueProviderGenerator : OriginalDataSourceTypeGenerator
    {
        /// <summary>
        /// Method name template; an empty argument gives the main "GetValue" method, while an index
        /// gives the extra methods, e.g. 2 gives "GetValue2".
        /// </summary>
        private const string METHOD_GET_VALUE = "GetValue{0}";
        /// <summary>
        /// Declaration line for one lazily typed temporary in an extra GetValueN method, e.g. index
        /// 7 gives "    tempVar7 : __LAZY;".
        /// </summary>
        private const string LAZY_VARIABLE_DECL = "    tempVar{0} : __LAZY;";

        private const EditorPosition ERROR_POSITION_NONE = 0;
        /// <summary>
        /// Returned by GetEditorPositionForType for any observation type it does not list; callers
        /// skip alarms that get this value.
        /// </summary>
        private const EditorPosition ERROR_POSITION_TYPE_NOT_OBSERVABLE = 0;
        private const EditorPosition ERROR_POSITION_PLC_EXPOSITION_PROPERTY = (EditorPosition)102;
        private const EditorPosition ERROR_POSITION_PLC_EXPOSITION_EXPRESSION = (EditorPosition)105;
        private const EditorPosition ERROR_POSITION_PLC_VISU_PROPERTY = (EditorPosition)109;
        private const EditorPosition ERROR_POSITION_PLC_VISU_EXPRESSION = (EditorPosition)113;
        private const EditorPosition ERROR_POSITION_HMI_ALARMSERVER_EXPRESSION = (EditorPosition)119;
        private const EditorPosition ERROR_POSITION_HMI_ALARMSERVER_PROPERTY = (EditorPosition)125;

        private string _stLatchVarTypePragma;

        private AlarmGroupObject _alarmGroupObject;
        /// <summary>
        /// Supplies the alarm ID enum name and member names used as CASE labels on uiID.
        /// </summary>
        private AlarmEnumGenerator _alarmEnumGenerator;

        /// <summary>
        /// Contains the implementation part of the get value method.
        /// </summary>
        private string _stMethodGetValueImplementation;

        private static readonly string[] LATCHVAR_TYPES =
        {
            "LREAL", "REAL",
            "LINT", "DINT", "INT", "SINT",
            "ULINT", "UDINT", "UINT", "USINT", "TIME",
            "LWORD", "DWORD", "WORD", "BYTE", "BOOL",
            "DATE_AND_TIME", "DATE", "TIME_OF_DAY",
        };

        /// <summary>
        /// Builds _stLatchVarTypePragma from LATCHVAR_TYPES plus version-dependent extra types, so
        /// it reflects the CompilerVersions flags at construction time.
        /// </summary>
        internal ValueProviderGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;

            // The text uses "{{" and "}}" because it is later passed as a format string with the
            // temp variable name, which turns them into single braces. With two types the result
            // would read "{{IF (hastype (variable: {0}, LREAL)) OR (hastype (variable: {0},
            // REAL))}}".
            StringBuilder sb = new StringBuilder();
            sb.Append("{{IF ");
            for (int i = 0; i < LATCHVAR_TYPES.Length; i++)
            {
                // Joins the tests with OR; the first test gets no leading OR.
                if (0 < i)
                {
                    sb.Append(" OR ");
                }
                sb.Append("(hastype (variable: {0}, ").Append(LATCHVAR_TYPES[i]).Append("))");
            }
            // String types are only added when GE_V35_10 is set, and they are passed an extra
            // FALSE argument that the base types do not get.
            if (CompilerVersions.GE_V35_10)
            {
                // add also for STRING and WSTRING
                sb.Append(" OR (hastype (variable: {0}, STRING, FALSE))");
                sb.Append(" OR (hastype (variable: {0}, WSTRING, FALSE))");
            }
            // LTIME is only added when GE_V35_15 is set.
            if (CompilerVersions.GE_V35_15)
            {
                // add also for LTIME
                sb.Append(" OR (hastype (variable: {0}, LTIME, FALSE))");
            }
            // The long date and time types are only added when GE_V35_17 is set.
            if (CompilerVersions.GE_V35_17)
            {
                // add also for LDATE, LTOD and LDT
                sb.Append(" OR (hastype (variable: {0}, LDATE, FALSE))");
                sb.Append(" OR (hastype (variable: {0}, LTIME_OF_DAY, FALSE))");
                sb.Append(" OR (hastype (variable: {0}, LDATE_AND_TIME, FALSE))");
            }
            sb.Append("}}");
            // Stored once here and reused for every latch variable assignment in both generation
            // paths.
            _stLatchVarTypePragma = sb.ToString();
        }

        internal bool ContainsCode
        {
            // Forces the cached GetValue implementation to be built on first access, so asking
            // this property already runs the generation for all alarms.
            get { return !string.IsNullOrEmpty(MethodGetValueImplementation); }
        }

        /// <summary>
        /// Get the name of the value provider FB.
        /// </summary>
        /// <remarks>It contains the <see cref="_alarmGroupObject"/> path.</remarks>
        internal string ValueProviderFbName
        {
            // Prefixes the group object's name and appends a suffix; a group named "Group1" gives
            // "__Alm_Group1_ValueProvider".
            get { return string.Format("{0}{1}_ValueProvider", "__Alm_", _alarmGroupObject.MetaObject.Name); }
        }

        /// <summary>The declaration part of value provider function block.</summary>
        private string ValueProviderFbDeclaration
        {
            get
            {
                return string.Format(
                    "{{implicit on}}\r\n" +
                    "{0}\r\n" +
                    "{1}" +
                    "FUNCTION_BLOCK {2} " +
                        "IMPLEMENTS {3}IValueProvider\r\n" +
                    "{{implicit off}}\r\n",
                    CompatibilityOriginalDataserverTypeAttribute,
                    _alarmGroupObject.MessageGuidPragma,
                    ValueProviderFbName,
                    "AlarmManager.");
            }
        }

        /// <summary>The implementation part of value provider function block.</summary>
        private string ValueProviderFbImplementation
        {
            get { return string.Format("{0};\n", _alarmGroupObject.MessageGuidPragma); }
        }

        /// <summary>
        /// Add the temp variable declarations for not grouped latch variables, i.e.
        /// the methodGetValue will get called without the method index. 
        /// </summary>
        /// <param name="alarms">Alarms.</param>
        /// <param name="sb">String builder.</param>
        /// <param name="iTempVarIndex">Variable reference i.e. tempVar{i}. It will be increased for each alarm
        /// with latch variable group 1.</param>
        private void AddLatchVarTempVarDecl_LT_V35_8(IEnumerable<IAlarm> alarms, StringBuilder sb, ref int iTempVarIndex)
        {
            // All LatchVariable1 declarations come first and all LatchVariable2 declarations
            // follow, matching the order in which AppendLatchVariable1_LT_V35_8 and
            // AppendLatchVariable2_LT_V35_8 use the indices. For example, with alarms A (both
            // latch variables) and B (only the first), starting at 2 this declares tempVar2 for
            // A.1, tempVar3 for B.1 and tempVar4 for A.2.
            foreach (IAlarm alarm in alarms)
            {
                if (!string.IsNullOrEmpty(alarm.LatchVariable1))
                {
                    sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
                    iTempVarIndex++;
                }
            }
            foreach (IAlarm alarm in alarms)
            {
                if (!string.IsNullOrEmpty(alarm.LatchVariable2))
                {
                    sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
                    iTempVarIndex++;
                }
            }
        }

        /// <summary>
        /// Create the additional GetValue methods.
        /// </summary>
        private void GenerateAdditionalGetValueMethods(GenerationData generationData)
        {
            // Used when GE_V35_15 is set; it must produce entries in the same order and with the
            // same filters as AppendObservedExpressions followed by AppendLatchVariables_GE_V35_8,
            // because GetValue dispatches by the running index.
            var alarms = _alarmGroupObject.AlarmsFast;

            // Both builders and the position object are shared across the observation pass and the
            // latch pass, so the numbering continues from one pass into the other and a method can
            // hold entries from both.
            StringBuilder sbLazyVariableDeclaration = new StringBuilder();
            StringBuilder sbImplementation = new StringBuilder();

            List<IAlarm> observableAlarms = new List<IAlarm>();
            GenerationPositionData generationPosition = new GenerationPositionData();

            foreach (IAlarm alarm in alarms)
            {
                // Pre-filters the alarms to those with an expression observation; the observation
                // pass then applies the type and empty-expression checks itself.
                if (alarm.ObservationType is IExpressionObservation)
                {
                    observableAlarms.Add(alarm);
                }
            }
            AppendAdditionalGetValueMethodDeclAndImpl(generationData, observableAlarms, sbLazyVariableDeclaration,
                    sbImplementation, true, generationPosition);

            AppendAdditionalGetValueMethodDeclAndImpl(generationData, alarms, sbLazyVariableDeclaration,
                    sbImplementation, false, generationPosition);

            // create last get value method with the overrun declaration and content
            if (generationPosition.CurrentReferenceIndex != 0)
            {
                AppendAdditionalGetValueMethod(generationData,
                    sbLazyVariableDeclaration, sbImplementation, generationPosition.CurrentMethodIndex);
            }
        }

        /// <summary>
        /// Appends one entry per value to the shared builders: observations when bObservable is
        /// true, otherwise latch variables ordered by latch index first and alarm second.
        /// </summary>
        private void AppendAdditionalGetValueMethodDeclAndImpl(GenerationData generationData, IEnumerable<IAlarm> alarms,
            StringBuilder sbDeclaration, StringBuilder sbImplementation, bool bObservable,
            GenerationPositionData generationPosition)
        {
            IEditorPositionCalculator editorPositionCalculator = new EditorPositionCalculator();

            // observations first, because it is no grouped value
            if (bObservable)
            {
                // Observation
                foreach (IAlarm alarm in alarms)
                {
                    // Flushes a full method before the next alarm in case the reference index
                    // already sits at 100.
                    AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, sbImplementation, generationPosition);

                    IExpressionObservation exObsevation = alarm.ObservationType as IExpressionObservation;
                    if (exObsevation != null)
                    {
                        EditorPosition editorPosition = GetEditorPositionForType(exObsevation.Type);
                        // Uses the same conditions as AppendObservedExpressions, so skipped alarms
                        // use no index on either side.
                        if (editorPosition != ERROR_POSITION_TYPE_NOT_OBSERVABLE &&
                            !string.IsNullOrEmpty(exObsevation.Expression))
                        {
                            // Declares tempVarN and writes the CASE label N for the current
                            // reference index, then appends the assignment lines under that label.
                            AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration,
                                sbImplementation, generationPosition.CurrentReferenceIndex);

                            // Copies to a local because a property cannot be passed by ref;
                            // AppendAssignmentOnLazyVariable increments it by one and the new
                            // value is written back.
                            int iCurrentReferenceCounter = generationPosition.CurrentReferenceIndex;
                            AppendAssignmentOnLazyVariable(alarm, exObsevation.Expression, 
                                AlarmProperty.ObservationExpression, editorPositionCalculator, editorPosition, ref iCurrentReferenceCounter,
                                sbImplementation, null, generationPosition.MethodName);

                            generationPosition.CurrentReferenceIndex = iCurrentReferenceCounter;
                            // After each entry, starts a new GetValueN method once 100 entries
                            // have been collected.
                            AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, 
                                sbImplementation, generationPosition);
                        }
                    }
                }
            }
            // latch variables
            else
            {
                // Loops latch index 1 to the group's latch variable count, and for each index over
                // all alarms, e.g. A.1, B.1, A.2, B.2, which is the order
                // AppendLatchVariables_GE_V35_8 uses for the dispatch.
                int iLatchVariables = Utils.GetCountLatchVariables(alarms);
                for (int j = 1; j <= iLatchVariables; j++)
                {
                    foreach (IAlarm alarm in alarms)
                    {
                        AppendAdditionalGetValueMethodDeclAndImplLatchVariables(generationData, 
                            editorPositionCalculator, alarm, j, sbDeclaration, sbImplementation, generationPosition);
                    }
                }
            }
        }

        private void AppendAdditionalGetValueMethodDeclAndImplLatchVariables(GenerationData generationData,
            IEditorPositionCalculator editorPositionCalculator, IAlarm alarm, int iLatchIndex, 
            StringBuilder sbDeclaration, StringBuilder sbImplementation,
            GenerationPositionData generationPosition)
        {
            // Alarms without IAlarm3 only expose LatchVariable1 and LatchVariable2; for any higher
            // index they produce nothing and use no reference index.
            var alarm3 = alarm as IAlarm3;
            if (alarm3 == null)
            {
                switch (iLatchIndex)
                {
                    case 1:
                        if (!string.IsNullOrEmpty(alarm.LatchVariable1))
                        {
                            AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration,
                                sbImplementation, generationPosition.CurrentReferenceIndex);

                            int iCurrentReferenceCounter = generationPosition.CurrentReferenceIndex;
                            AppendAssignmentOnLazyVariable(alarm, alarm.LatchVariable1, AlarmProperty.LatchVariable1,
                                editorPositionCalculator, ERROR_POSITION_NONE, ref iCurrentReferenceCounter,
                                sbImplementation, _stLatchVarTypePragma,
                                generationPosition.MethodName);

                            generationPosition.CurrentReferenceIndex = iCurrentReferenceCounter;
                            AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration,
                                sbImplementation, generationPosition);
                        }
                        break;
                    case 2:
                        if (!string.IsNullOrEmpty(alarm.LatchVariable2))
                        {
                            AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration,
                                sbImplementation, generationPosition.CurrentReferenceIndex);

                            int iCurrentReferenceCounter = generationPosition.CurrentReferenceIndex;
                            AppendAssignmentOnLazyVariable(alarm, alarm.LatchVariable2, AlarmProperty.LatchVariable2,
                                editorPositionCalculator, ERROR_POSITION_NONE, ref iCurrentReferenceCounter,
                                sbImplementation, _stLatchVarTypePragma,
                                generationPosition.MethodName);

                            generationPosition.CurrentReferenceIndex = iCurrentReferenceCounter;
                            AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, 
                                sbImplementation, generationPosition);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // IAlarm3 alarms give their latch variable by index; an empty value is skipped
                // without using an index.
                string stLatchVariable = alarm3.GetLatchVariable(iLatchIndex);
                if (!string.IsNullOrEmpty(stLatchVariable))
                {
                    // Maps the latch index to the alarm table column used for the error position.
                    var alarmProperty = GetAlarmProperty(iLatchIndex);

                    AppendAdditionalGetValueMethodDeclAndImplBaseBody(sbDeclaration,
                        sbImplementation, generationPosition.CurrentReferenceIndex);

                    int iCurrentReferenceCounter = generationPosition.CurrentReferenceIndex;
                    AppendAssignmentOnLazyVariable(alarm, stLatchVariable, alarmProperty,
                        editorPositionCalculator, ERROR_POSITION_NONE, ref iCurrentReferenceCounter,
                        sbImplementation, _stLatchVarTypePragma,
                        generationPosition.MethodName);

                    generationPosition.CurrentReferenceIndex = iCurrentReferenceCounter;
                    AdditionalGetValueCheckVariableLimit(generationData, sbDeclaration, 
                        sbImplementation, generationPosition);
                }
            }
        }

        /// <summary>
        /// Declares the lazy temporary for entry N and opens CASE label N; both use the per-method
        /// reference index, which restarts at 0 in every GetValueN.
        /// </summary>
        private void AppendAdditionalGetValueMethodDeclAndImplBaseBody(StringBuilder sbDeclaration, 
            StringBuilder sbImplementation, int iCurrentReferenceCounter)
        {
            sbDeclaration.AppendLine(string.Format(LAZY_VARIABLE_DECL, iCurrentReferenceCounter));
            sbImplementation.AppendFormat("  {0}:", iCurrentReferenceCounter);
        }

        /// <summary>
        /// Keeps each extra method at no more than 100 entries; when the index reaches 100, it
        /// writes the method and empties the shared builders, and the following entries go to the
        /// next method index from 0.
        /// </summary>
        private void AdditionalGetValueCheckVariableLimit(GenerationData generationData, StringBuilder sbDeclaration, 
            StringBuilder sbImplementation, GenerationPositionData generationPosition)
        {
            // The number of references is limited to 100. If this number is exceeded, 
            // an additional getValue method has to be created.
            if (generationPosition.CurrentReferenceIndex == 100)
            {
                AppendAdditionalGetValueMethod(generationData, sbDeclaration, sbImplementation,
                    generationPosition.CurrentMethodIndex);

                // Clearing the shared builders is needed so that the next method does not repeat
                // the declarations and labels that were just written.
                sbDeclaration.Clear();
                sbImplementation.Clear();
                generationPosition.CurrentReferenceIndex = 0;
                // Setting CurrentMethodIndex also refreshes MethodName, so the next assignments
                // return through the new GetValueN.
                generationPosition.CurrentMethodIndex++;
            }
        }

        /// <summary>
        /// Writes one "method" element for GetValueN. Its interface takes iIndex, pbyBuffer and
        /// iBufferSize and declares the collected tempVar locals, and its body is a CASE on iIndex
        /// holding the collected entries.
        /// </summary>
        private void AppendAdditionalGetValueMethod(GenerationData generationData,
            StringBuilder sbDeclaration, StringBuilder sbImplementation, int iCurrentMethodIndex)
        {
            generationData.XmlTextWriter.WriteStartElement("method");

            // The method index sets the name; entry k of the whole group is found here at CASE
            // label k%100 in method k/100.
            string stMethodName = string.Format(METHOD_GET_VALUE, iCurrentMethodIndex);
            string stGivenId = _alarmGroupObject.LanguageModelData.ValueProviderGuid.ToString();
            // Computes the method id by name-based version-5 generation from the plugin GUID, the
            // group's value provider GUID and the method name, so it differs per index.
            Guid guidId = GuidHelper.CreateNameBasedGuid(
                Guids.ALARM_CONFIGURATION_OBJECT_PLUGIN,
                _alarmGroupObject.LanguageModelData.ValueProviderGuid,
                stMethodName,
                GuidHelper.UUIDVersion.UUIDVersion5);

            generationData.XmlTextWriter.WriteAttributeString("id", guidId.ToString());
            // pou-id ties the method to the value provider function block written by GenerateCode.
            generationData.XmlTextWriter.WriteAttributeString("pou-id", stGivenId);
            generationData.XmlTextWriter.WriteAttributeString("name", stMethodName);
            generationData.XmlTextWriter.WriteStartElement("interface");
            // WriteRaw inserts the declaration unescaped, as in GenerateCode; the declaration text
            // already ends in new lines.
            generationData.XmlTextWriter.WriteRaw(
                string.Format(
                "{0}" +
                "METHOD {1} : __SYSTEM.TYPE_CLASS\r\n" +
                "VAR_INPUT\r\n" +
                "\tiIndex\t:  INT;\r\n" +
                "\tpbyBuffer\t: POINTER TO BYTE;\r\n" +
                "\tiBufferSize\t: INT;\r\n" +
                "END_VAR\r\n" +
                "VAR\r\n" +
                "\tiSize : INT;\r\n" +
                "\t{2}\r\n" +
                "END_VAR\r\n", _alarmGroupObject.MessageGuidPragma, stMethodName, sbDeclaration.ToString()));
            // Closes the interface element before the implementation is added.
            generationData.XmlTextWriter.WriteEndElement();

            var stImplementation = string.Format(
                        "\tCASE iIndex OF\r\n" +
                        "{0}\r\n" +
                        "\tEND_CASE", sbImplementation.ToString());

            // Hands the CASE body and the code tables to the shared helper that GenerateCode also
            // uses for the main method.
            Utils.AddMethodImplementation(stImplementation, generationData.XmlTextWriter, generationData.CodeTables);

            // Closes the method element opened at the start.
            generationData.XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Bundles the XML writer and the code tables so the extra-method generation can pass them
        /// around as one argument.
        /// </summary>
        private class GenerationData
        {
            private readonly XmlTextWriter _xmlwriter;
            private readonly List<List<string>> _codeTables;

            public GenerationData(XmlTextWriter xmlwriter, List<List<string>> codetables)
            {
                _xmlwriter = xmlwriter;
                _codeTables = codetables;
            }

            public XmlTextWriter XmlTextWriter
            {
                get { return _xmlwriter; }
            }

            public List<List<string>> CodeTables
            {
                get { return _codeTables; }
            }
        }

        /// <summary>
        /// Mutable position shared through one run of GenerateAdditionalGetValueMethods: the entry
        /// index inside the current method (0 to 99) and the index N of the GetValueN being filled.
        /// </summary>
        private class GenerationPositionData
        {
            private int _iCurrentReferenceIndex;
            private int _iCurrentMethodIndex;
            private string _stMethodName;

            public GenerationPositionData()
            {
                // Going through the setter here also sets MethodName to "GetValue0" before the
                // first entry.
                CurrentMethodIndex = 0;
                CurrentReferenceIndex = 0;
            }

            public int CurrentMethodIndex
            {
                get { return _iCurrentMethodIndex; }
                set
                {
                    _iCurrentMethodIndex = value;
                    // Keeps the method name in step with the index; the assignments use it as the
                    // return target, e.g. "GetValue1 := __TYPEOF(...)".
                    _stMethodName = string.Format(METHOD_GET_VALUE, _iCurrentMethodIndex);
                }
            }

            public int CurrentReferenceIndex
            {
                get { return _iCurrentReferenceIndex; }
                set
                {
                    _iCurrentReferenceIndex = value;
                }
            }

            public string MethodName
            {
                get { return _stMethodName; }
            }
        }

        /// <summary>The declaration part of the get value method.</summary>
        private string MethodGetValueDeclaration
        {
            get
            {
                // Declares uiID as AlarmManager.ALARM_ID and eWhichValue as
                // AlarmManager.ConfigurableExpression, with iSize as a local. Temp variable locals
                // are only declared when LT_V35_15 is set; otherwise the values live in the extra
                // methods, so the local section is empty apart from iSize.
                string stMethodDeclarationContent = string.Empty;
                var alarms = _alarmGroupObject.AlarmsFast;
                // A null alarm list also leaves the local section empty.
                if (alarms != null && CompilerVersions.LT_V35_15)
                {
                    stMethodDeclarationContent = GetMethodValueDeclaration_LT_V35_15(alarms);
                }
                return string.Format(
                    "{0}" +
                    "METHOD {1} : __SYSTEM.TYPE_CLASS\r\n" +
                    "VAR_INPUT\r\n" +
                    "\tuiID\t: {2}{4};\r\n" +
                    "\teWhichValue : {2}ConfigurableExpression;\r\n" +
                    "\tpbyBuffer\t: POINTER TO BYTE;\r\n" +
                    "\tiBufferSize\t: INT;\r\n" +
                    "END_VAR\r\n" +
                    "VAR\r\n" +
                    "\tiSize : INT;\r\n" +
                    "\t{3}\r\n" +
                    "END_VAR\r\n",
                     _alarmGroupObject.MessageGuidPragma, string.Format(METHOD_GET_VALUE, string.Empty),
                     "AlarmManager.", stMethodDeclarationContent, "ALARM_ID");
            }
        }

        /// <summary>The declaration part of the get value method for ElreVia version fom 3.5 SP15 or higher.</summary>
        private string GetMethodValueDeclaration_GE_V35_15()
        {
            return string.Empty;
        }

        /// <summary>The declaration part of the get value method for ElreVia version lower than 3.5 SP15.</summary>
        private string GetMethodValueDeclaration_LT_V35_15(IEnumerable<IAlarm> alarms)
        {
            // Declares temporaries in the same order the inline implementation numbers them:
            // observations first, then latch variables.
            StringBuilder sb = new StringBuilder();
            int iTempVarIndex = 0;
            foreach (IAlarm alarm in alarms)
            {
                if (alarm.ObservationType is IExpressionObservation)
                {
                    sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
                    iTempVarIndex++;
                }
            }
            if (CompilerVersions.GE_V35_8)
            {
                // Only a non-empty List<IAlarm> gets latch declarations here; any other enumerable
                // type gets none.
                var list = alarms as List<IAlarm>;
                if (list != null && 0 < list.Count)
                {
                    int iLatchVariables = 2;
                    // The first alarm decides the latch count. If it is IAlarm3, its
                    // CountLatchVariables is used; otherwise the two-variable declarations are
                    // added and the count stays 2.
                    IAlarm3 alarm3 = list[0] as IAlarm3;
                    if (alarm3 == null)
                    {
                        AddLatchVarTempVarDecl_LT_V35_8(alarms, sb, ref iTempVarIndex);
                    }
                    else
                    {
                        iLatchVariables = alarm3.CountLatchVariables;
                    }
                    // Declares one temporary per non-empty IAlarm3 latch variable, ordered by
                    // latch index first and alarm second. Alarms without IAlarm3 add nothing in
                    // this loop.
                    for (int iLatchVarIndex=1; iLatchVarIndex <= iLatchVariables; ++iLatchVarIndex)
                    {
                        // one latch variable declaration per alarm
                        foreach (IAlarm alarm in alarms)
                        {
                            alarm3 = alarm as IAlarm3;
                            if (alarm3 != null && !string.IsNullOrEmpty(alarm3.GetLatchVariable(iLatchVarIndex)))
                            {
                                sb.AppendLine(string.Format("\ttempVar{0} : __LAZY;", iTempVarIndex));
                                iTempVarIndex++;
                            }
                        }
                    }
                }
            }
            else
            {
                // former Version below V35SP8 with only two latch variables
                AddLatchVarTempVarDecl_LT_V35_8(alarms, sb, ref iTempVarIndex);
            }
            // Returns the declaration lines joined with new lines; the caller puts them into the
            // VAR section.
            return sb.ToString();
        }

        /// <summary>The implementation part of the get value method.</summary>
        private string MethodGetValueImplementation
        {
            get
            {
                // A null field means the text has not been built yet; after the first build the
                // same text is returned even if the alarms change later.
                if (_stMethodGetValueImplementation == null)
                {
                    if (CompilerVersions.GE_V35_15)
                    {
                        // The GE_V35_15 variant emits only sub calls into GetValueN methods.
                        _stMethodGetValueImplementation = GetMethodValueImplementation_GE_V35_15();
                    }
                    else
                    {
                        _stMethodGetValueImplementation = GetMethodValueImplementation_LT_V35_15();
                    }
                }
                return _stMethodGetValueImplementation;
            }
        }

        /// <summary>The implementation part of the get value method for ElreVia version from 3.5 SP15 or higher.</summary>
        private string GetMethodValueImplementation_GE_V35_15()
        {
            StringBuilder sb = new StringBuilder();
            IEditorPositionCalculator editorPositionCalculator = new EditorPositionCalculator();
            var alarms = _alarmGroupObject.AlarmsFast;

            sb.AppendLine(_alarmGroupObject.MessageGuidPragma);
            // Shared running index; AppendSubCall turns each value into a method number and a
            // label number. It must advance in the same order as the extra-method generation.
            int iTempVarIndex = 0;
            sb.AppendLine(string.Format("{0} := __SYSTEM.TYPE_CLASS.TYPE_NONE;", 
                string.Format(METHOD_GET_VALUE, string.Empty)));
            sb.AppendLine("CASE eWhichValue OF");

            AppendObservedExpressions(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
            AppendLatchVariables_GE_V35_8(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
            
            sb.AppendLine("END_CASE");
            return sb.ToString();
        }

        /// <summary>The implementation part of the get value method for ElreVia version lower than 3.5 SP15.</summary>
        private string GetMethodValueImplementation_LT_V35_15()
        {
            StringBuilder sb = new StringBuilder();
            IEditorPositionCalculator editorPositionCalculator = new EditorPositionCalculator();
            var alarms = _alarmGroupObject.AlarmsFast;

            if (CompilerVersions.GE_V35_5)
            {
                sb.AppendLine(_alarmGroupObject.MessageGuidPragma);
            }
            // The running index here numbers the tempVar locals declared by
            // GetMethodValueDeclaration_LT_V35_15, so both must visit values in the same order.
            int iTempVarIndex = 0;
            sb.AppendLine(string.Format("{0} := __SYSTEM.TYPE_CLASS.TYPE_NONE;", string.Format(METHOD_GET_VALUE, string.Empty)));
            sb.AppendLine("CASE eWhichValue OF");
            AppendObservedExpressions(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
            // With GE_V35_8 set, latch variables use numeric branch labels and any number of latch
            // variables. Below that, only two fixed branches, LatchVar1 and LatchVar2, are
            // written.
            if (CompilerVersions.GE_V35_8)
            {
                AppendLatchVariables_GE_V35_8(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
            }
            else
            {
                AppendLatchVariable1_LT_V35_8(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
                AppendLatchVariable2_LT_V35_8(alarms, editorPositionCalculator, ref iTempVarIndex, sb);
            }
            sb.AppendLine("END_CASE");

            return sb.ToString();
        }

        /// <summary>
        /// Writes the ObservedExpression branch of the eWhichValue CASE with an inner CASE on uiID,
        /// and one entry per alarm whose observation has a known type and a non-empty expression.
        /// </summary>
        private void AppendObservedExpressions(IEnumerable<IAlarm> alarms, 
            IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb)
        {
            // With a null list, even the branch label is left out, so the outer CASE simply has no
            // ObservedExpression branch.
            if (alarms != null)
            {
                sb.AppendLine(string.Format("{0}ConfigurableExpression.ObservedExpression:", "AlarmManager."));
                string stEnumName = _alarmEnumGenerator.EnumName;
                sb.AppendLine("CASE uiID OF");
                foreach (IAlarm alarm in alarms)
                {
                    IExpressionObservation exObsevation = alarm.ObservationType as IExpressionObservation;
                    if (exObsevation != null)
                    {
                        EditorPosition editorPosition = GetEditorPositionForType(exObsevation.Type);
                        if (editorPosition != ERROR_POSITION_TYPE_NOT_OBSERVABLE &&
                            !string.IsNullOrEmpty(exObsevation.Expression))
                        {
                            AppendAssignmentsOrSubCall(alarm, exObsevation.Expression, stEnumName,
                                AlarmProperty.ObservationExpression, editorPositionCalculator, 
                                editorPosition, ref iTempVarIndex, sb, null);
                        }
                    }
                }
                sb.AppendLine("END_CASE;");
            }
        }

        /// <summary>
        /// Chooses between a dispatch call and inline assignments based on the version flag. In the
        /// dispatch case the expression is not written here, because it appears in the extra
        /// GetValueN methods instead.
        /// </summary>
        private void AppendAssignmentsOrSubCall(IAlarm alarm, string expression, string stEnumName,
            AlarmProperty eProperty, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition,
            ref int iTempVarIndex, StringBuilder sb, string stErrorPragma)
        {
            if (CompilerVersions.GE_V35_15)
            {
                AppendSubCall(alarm, stEnumName, ref iTempVarIndex, sb);
            }
            else
            {
                AppendAssignments(alarm, expression, stEnumName, eProperty,
                    editorPositionCalculator, editorPosition, ref iTempVarIndex, sb, stErrorPragma);
            }
        }

        /// <summary>
        /// Maps the six listed observation types to their position constants; every other type gets
        /// ERROR_POSITION_TYPE_NOT_OBSERVABLE.
        /// </summary>
        private EditorPosition GetEditorPositionForType(ObservationType type)
        {
            switch (type)
            {
                case ObservationType.PLC_Exposion_Property: return ERROR_POSITION_PLC_EXPOSITION_PROPERTY;
                case ObservationType.PLC_Exposion_Expression: return ERROR_POSITION_PLC_EXPOSITION_EXPRESSION;
                case ObservationType.PLC_Visu_Property: return ERROR_POSITION_PLC_VISU_PROPERTY;
                case ObservationType.PLC_Visu_Expression: return ERROR_POSITION_PLC_VISU_EXPRESSION;
                case ObservationType.HMI_Alarmserver_Expression: return ERROR_POSITION_HMI_ALARMSERVER_EXPRESSION;
                case ObservationType.HMI_Alarmserver_Property: return ERROR_POSITION_HMI_ALARMSERVER_PROPERTY;
                default: return ERROR_POSITION_TYPE_NOT_OBSERVABLE;
            }
        }

        /// <summary>
        /// Writes the LatchVar1 branch with one inline entry per alarm that has a LatchVariable1;
        /// its indices come after all observed expressions.
        /// </summary>
        private void AppendLatchVariable1_LT_V35_8(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator,
            ref int iTempVarIndex, StringBuilder sb)
        {
            if (alarms != null)
            {
                sb.AppendLine(string.Format("{0}ConfigurableExpression.LatchVar1:", "AlarmManager."));
                string stEnumName = _alarmEnumGenerator.EnumName;
                sb.AppendLine("CASE uiID OF");
                foreach (IAlarm alarm in alarms)
                {
                    if (!string.IsNullOrEmpty(alarm.LatchVariable1))
                    {
                        AppendAssignments(alarm, alarm.LatchVariable1, stEnumName, AlarmProperty.LatchVariable1,
                            editorPositionCalculator, ERROR_POSITION_NONE, ref iTempVarIndex, sb, _stLatchVarTypePragma);
                    }
                }
                sb.AppendLine("END_CASE;");
            }
        }

        /// <summary>
        /// Writes the LatchVar2 branch the same way. It must run after the LatchVar1 branch so that
        /// the indices match the declaration order.
        /// </summary>
        private void AppendLatchVariable2_LT_V35_8(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator,
            ref int iTempVarIndex, StringBuilder sb)
        {
            if (alarms != null)
            {
                sb.AppendLine(string.Format("{0}ConfigurableExpression.LatchVar2:", "AlarmManager."));
                string stEnumName = _alarmEnumGenerator.EnumName;
                sb.AppendLine("CASE uiID OF");
                foreach (IAlarm alarm in alarms)
                {
                    if (!string.IsNullOrEmpty(alarm.LatchVariable2))
                    {
                        AppendAssignments(alarm, alarm.LatchVariable2, stEnumName, AlarmProperty.LatchVariable2,
                            editorPositionCalculator, ERROR_POSITION_NONE, ref iTempVarIndex, sb, _stLatchVarTypePragma);
                    }
                }
                sb.AppendLine("END_CASE;");
            }
        }

        /// <summary>
        /// Writes one numeric eWhichValue branch per latch index from 1 to the group's count, each
        /// with an inner CASE on uiID. Nothing is written unless the alarms are a non-empty
        /// List&lt;IAlarm&gt;.
        /// </summary>
        private void AppendLatchVariables_GE_V35_8(IEnumerable<IAlarm> alarms, IEditorPositionCalculator editorPositionCalculator,
            ref int iTempVarIndex, StringBuilder sb)
        {
            var list = alarms as List<IAlarm>;
            if (list != null && 0 < list.Count)
            {
                int iLatchVariables = Utils.GetCountLatchVariables(alarms);
                for (int iAlarmIndex = 1; iAlarmIndex <= iLatchVariables; iAlarmIndex++)
                {
                    // The branch label is the bare latch index, e.g. "2:", not a
                    // ConfigurableExpression member name.
                    sb.AppendLine(string.Format("{0}:", iAlarmIndex));
                    string stEnumName = _alarmEnumGenerator.EnumName;
                    sb.AppendLine("CASE uiID OF");
                    foreach (IAlarm alarm in alarms)
                    {
                        IAlarm3 alarm3 = alarm as IAlarm3;
                        // Alarms without IAlarm3 can only fill branches 1 and 2. The continue
                        // statements skip to the next alarm without writing an entry or using an
                        // index.
                        if (alarm3 == null)
                        {
                            switch (iAlarmIndex)
                            {
                                case 1:
                                    if (string.IsNullOrEmpty(alarm.LatchVariable1))
                                    {
                                        continue;
                                    }
                                    AppendAssignmentsOrSubCall(alarm, alarm.LatchVariable1, stEnumName, AlarmProperty.LatchVariable1,
                                        editorPositionCalculator, ERROR_POSITION_NONE, ref iTempVarIndex, sb, _stLatchVarTypePragma);
                                    break;
                                case 2:
                                    if (string.IsNullOrEmpty(alarm.LatchVariable2))
                                    {
                                        continue;
                                    }
                                    AppendAssignmentsOrSubCall(alarm, alarm.LatchVariable2, stEnumName, AlarmProperty.LatchVariable2,
                                        editorPositionCalculator, ERROR_POSITION_NONE, ref iTempVarIndex, sb, _stLatchVarTypePragma);
                                    break;
                                default:
                                    continue;
                            }
                        }
                        else
                        {
                            // Alarms with IAlarm3 supply the latch variable for any index; an
                            // empty value is skipped.
                            string stLatchVariable = alarm3.GetLatchVariable(iAlarmIndex);
                            if (!string.IsNullOrEmpty(stLatchVariable))
                            {
                                var alarmProperty = GetAlarmProperty(iAlarmIndex);

                                AppendAssignmentsOrSubCall(alarm, stLatchVariable, stEnumName, alarmProperty,
                                    editorPositionCalculator, ERROR_POSITION_NONE, ref iTempVarIndex, sb, _stLatchVarTypePragma);
                            }
                        }
                    }
                    sb.AppendLine("END_CASE;");
                }
            }
        }

        /// <summary>
        /// Index 1 and 2 map to the named latch columns. Higher indices count up from
        /// LatchVariable3, e.g. 5 gives the value two above LatchVariable3, so the enum must keep
        /// those members consecutive.
        /// </summary>
        private AlarmProperty GetAlarmProperty(int iWhichLatchVariable)
        {
            switch (iWhichLatchVariable)
            {
                case 1: return AlarmProperty.LatchVariable1;
                case 2: return AlarmProperty.LatchVariable2;
                default: return (AlarmProperty)((int)AlarmProperty.LatchVariable3 + iWhichLatchVariable - 3);
            }
        }

        private void AppendSubCall(IAlarm alarm, string stEnumName, ref int iTempVarIndex, StringBuilder sb)
        {
            // Writes the enum label for the alarm, then a call into the extra method that holds
            // its value. For example, index 137 gives "GetValue := GetValue1(37, pbyBuffer,
            // iBufferSize);", matching method 1, label 37, as laid out by
            // AdditionalGetValueCheckVariableLimit.
            sb.AppendLine(string.Format("{0}.{1} : ", stEnumName, _alarmEnumGenerator.GetEnumMemberName(alarm.ID)));
            sb.AppendLine(string.Format("\t{0} := {1}({2}, pbyBuffer, iBufferSize);", 
                string.Format(METHOD_GET_VALUE, string.Empty),
                string.Format(METHOD_GET_VALUE, iTempVarIndex / 100),
                iTempVarIndex % 100));
            // Each call uses exactly one index, like each entry in the extra methods, so the two
            // numberings stay aligned.
            iTempVarIndex++;
        }

        private void AppendAssignments(IAlarm alarm, string stExpression, string stEnumName,
            AlarmProperty column, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition,
            ref int iTempVarIndex, StringBuilder sb, string stTypePragma)
        {
            // Writes the CASE label "EnumName.Member : " for the alarm's ID, then the inline body
            // that returns through the main GetValue.
            sb.AppendLine(string.Format("{0}.{1} : ", stEnumName, _alarmEnumGenerator.GetEnumMemberName(alarm.ID)));

            AppendAssignmentOnLazyVariable(alarm, stExpression, column, editorPositionCalculator, editorPosition, 
                ref iTempVarIndex, sb, stTypePragma, string.Format(METHOD_GET_VALUE, string.Empty));
        }

        private void AppendAssignmentOnLazyVariable(IAlarm alarm, string stExpression,
            AlarmProperty column, IEditorPositionCalculator editorPositionCalculator, EditorPosition editorPosition,
            ref int iTempVarIndex, StringBuilder sb, string stTypePragma, string stMethodName)
        {
            // The error position combines the alarm ID's hash code with the table column of the
            // property, so compile messages point at that cell of the alarm configuration.
            int iColumnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(column);
            EditorPosition editorPositionSubelement = editorPositionCalculator.CalculateEditorPosition(
                EmbeddedSubelement.AlarmConfiguration,
                alarm.ID.GetHashCode(),
                (byte)iColumnIndex);

            // The observation-type position and the cell position are joined bitwise. With
            // ERROR_POSITION_NONE, only the cell position remains.
            string stErrorPragma = Utils.GetErrorPositionPragma(editorPosition | editorPositionSubelement);

            string stVarName = string.Format("tempVar{0}", iTempVarIndex);
            sb.AppendLine(string.Format("\t{0} := {1}{2};", stVarName, stErrorPragma, stExpression));

            // iSize is the smaller of iBufferSize and the value's size, which caps the copy at the
            // buffer size. For example, an 8-byte LREAL with a 4-byte buffer copies 4 bytes.
            string sizeOfTempVar = string.Format("SIZEOF({0}{1})", stErrorPragma, stExpression);
            if (CompilerVersions.GE_V35_9)
            {
                // When GE_V35_9 is set, SIZEOF is wrapped in UINT_TO_INT before being compared
                // with the INT buffer size.
                sizeOfTempVar = string.Format("UINT_TO_INT({0})", sizeOfTempVar);
            }
            sb.AppendLine(string.Format("\tiSize := MIN(iBufferSize, {0});", sizeOfTempVar));

            sb.AppendLine(string.Format("\t{0}SysMem.SysMemCpy(pbyBuffer, ADR(tempVar{1}), INT_TO_UDINT(iSize));", 
                "AlarmManager.", iTempVarIndex));
            if (!string.IsNullOrEmpty(stTypePragma))
            {
                sb.AppendLine(string.Format(stTypePragma, stVarName));
            }
            sb.AppendLine(string.Format("\t{2} := __TYPEOF({0}{1});", stErrorPragma, stExpression, stMethodName));
            // The index advances before the ELSE block, which uses the variable name and the
            // expression but not the index.
            iTempVarIndex++;
            if (!string.IsNullOrEmpty(stTypePragma))
            {
                sb.AppendLine(@"{ELSE}");
                sb.Append(_alarmGroupObject.MessageGuidPragma);
                sb.AppendLine(stErrorPragma);
                sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.InvalidLatchVarType_Error, stExpression)));
                sb.AppendLine(@"{END_IF}");
            }
        }

        /// <summary>
        /// Returns the XML text for the function block, its GetValue method and, when GE_V35_15 is
        /// set, the extra GetValueN methods; code tables are passed on to the method body helper.
        /// Returns an empty string when the GetValue implementation text is empty.
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            // Only generate the FB if there is something to do
            if (string.IsNullOrEmpty(MethodGetValueImplementation))
            {
                return string.Empty;
            }

            StringWriter stringWriter = null;
            XmlTextWriter xmlwriter = null;

            try
            {
                // Create the new export file
                stringWriter = new StringWriter();
                xmlwriter = new XmlTextWriter(stringWriter);

                // Create the auxillary source.
                xmlwriter.WriteStartElement("pou");
                // The pou id is the group's value provider GUID; every method element refers back
                // to it through pou-id.
                xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.ValueProviderGuid.ToString());
                xmlwriter.WriteAttributeString("name", ValueProviderFbName);

                xmlwriter.WriteStartElement("interface");
                // WriteString escapes the two attribute texts, while WriteRaw inserts the
                // declaration as it is.
                xmlwriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);
                xmlwriter.WriteRaw(ValueProviderFbDeclaration);
                xmlwriter.WriteEndElement();

                xmlwriter.WriteStartElement("body");
                xmlwriter.WriteRaw(ValueProviderFbImplementation);
                xmlwriter.WriteEndElement();

                xmlwriter.WriteEndElement();

                // Create the method
                xmlwriter.WriteStartElement("method");

                // The main GetValue method uses a fixed GUID from the language model data, unlike
                // the extra methods, whose ids are computed.
                xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetValueGuid.ToString());
                xmlwriter.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.ValueProviderGuid.ToString());
                xmlwriter.WriteAttributeString("name", string.Format(METHOD_GET_VALUE, string.Empty));
                xmlwriter.WriteStartElement("interface");
                // Reading this property rebuilds the declaration, including its temporaries, each
                // time it is accessed.
                xmlwriter.WriteRaw(MethodGetValueDeclaration);
                xmlwriter.WriteEndElement();

                Utils.AddMethodImplementation(MethodGetValueImplementation, xmlwriter, codeTables);

                xmlwriter.WriteEndElement();

                if (CompilerVersions.GE_V35_15)
                {
                    // The extra methods are written after the main method into the same writer, as
                    // sibling elements.
                    GenerateAdditionalGetValueMethods(new GenerationData(xmlwriter, codeTables));
                }
            }
            finally
            {
                // The writers are closed whether or not generation succeeds; any exception still
                // propagates after the close.
                if (xmlwriter != null)
                {
                    xmlwriter.Close();
                }
                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }
            // The text is read after closing, which StringWriter still allows.
            return stringWriter.ToString();
        }
    }
}
