/*
 * Builds the language-model XML for one alarm group. The output is a "pou" element holding a
 * generated IEC ST function block, followed by one "method" element per generated method, each
 * linked back to the block by its pou-id, and then the raw output of the helper generators. The FB
 * declaration and the GetAlarms body use one shared index scheme. Every alarm that has an
 * observation type gets a slot in gen_ArrAllAlarms or gen_ArrAllEvents, numbered separately for
 * each kind. It also gets a pointer slot in gen_ArrAllAlarmsAndEvents at its position in the
 * group's alarm array, and latch-variable and message names use that same position.
 * CompilerVersions flags decide which methods, attributes, members and interface are emitted. The
 * ProcessLatchVariables and ProcessMessages walks run twice, once with declaration delegates and
 * once with implementation delegates, so names in the VAR block and in GetAlarms always agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Project; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.UtilitiesContracts; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.TextList;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Code generator for a alarm group object.
    /// </summary>
    internal sealed class AlarmGroupSTCodeGenerator : AbstractDataSourceLanguageModelProvider
    {

        #region Constants

        /// <summary>
        /// These names serve as the XML "name" attribute of each method element. Several are also
        /// inserted into the generated ST declarations and return assignments (for example
        /// "IsDeactivated := ..."), so changing one renames the generated method itself.
        /// </summary>
        private const string METHOD_IS_DEACTIVATED = "IsDeactivated";
        private const string METHOD_GET_ALARMS = "GetAlarms";
        private const string METHOD_GET_EVENTS = "GetEvents";
        private const string METHOD_SET_ACTIVE_ALARM = "SetActiveAlarm";
        private const string METHOD_SET_ACTIVE_ALARM_COUNT = "SetActiveAlarmCount";
        private const string METHOD_GET_VALUE_PROVIDER = "GetValueProvider";
        private const string METHOD_GET_TEXTLIST_NAME = "GetTextListName";
        private const string METHOD_RAISE_EVENT = "RaiseEvent";
        private const string METHOD_RAISE_EVENT2 = "RaiseEvent2";
        private const string METHOD_GET_NAME = "GetName";
        private const string METHOD_GET_INTERNAL_ID = "GetInternalID";
        private const string METHOD_GET_STRING_ID = "GetStringID";
        private const string METHOD_GET_STRING_ID2 = "GetStringID2";
        private const string METHOD_FB_INIT = "FB_Init";
        private const string METHOD_FB_REINIT = "FB_Reinit";
        private const string METHOD_GET_TEXT_ID = "GetTextID";
        /// <summary>
        /// Name of a BYTE member that FbDeclaration appends as the last entry of the FB's VAR
        /// block, only when CompilerVersions.GE_V35_1 holds.
        /// </summary>
        private const string EXACT_SIZE_ENSURING_MEMBER = "byExactSizeEnsuringByte";

        #endregion

        #region Members

        private AlarmGroupObject                _alarmGroupObject;
        /// <summary>
        /// The helper generators are created once in the constructor. Each contributes a
        /// ContainsCode flag, an FB type name used in FbDeclaration and raw code appended after the
        /// methods.
        /// </summary>
        private ExpressionEvaluatorGenerator    _expressionEvaluatorGenerator;
        private ChangeEvaluatorGenerator        _changeEvaluatorGenerator;
        private DeactivatorGenerator            _deactivatorGenerator;
        private ValueProviderGenerator          _valueProviderGenerator;
        /// <summary>
        /// Shared with the expression, change, deactivator and value-provider generators, so every
        /// generator and this class emit identical enum and member names for a given alarm ID.
        /// </summary>
        private AlarmEnumGenerator              _alarmEnumGenerator;
        private InhibitOnlineChangeGenerator    _inhibitOnlineChangeGenerator;
        /// <summary>
        /// Supplies the library type names used for observation-type instances, latch-variable
        /// bundles and placeholder-info entries.
        /// </summary>
        private NamespacePrefixedLibraryIdentifiers _libraryIdentifiers;

        #endregion

        #region Private nested structures

        /// <summary>
        /// Defines the signature of a method delegate that can be called for each single alarm that 
        /// may contain latch variables.
        /// </summary>
        /// <param name="iAlarmIndex">Index of the current alarm, beginning from 0.</param>
        /// <param name="iLatchVarIndex">Index of the latch variable, beginning from 1.</param>
        /// <param name="sb">String builder that receives the generated code.</param>
        private delegate void SingleLatchVarDelegate(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb);

        /// <summary>
        /// Defines the signature of a method delegate that can be called for each latch variable, thus allowing array 
        /// declaration/definition that spans all latch variables of all alarms.
        /// </summary>
        /// <param name="iAlarmIndex">Index of the current alarm, beginning from 0.</param>
        /// <param name="iMaxArrayIndex">Index of the latch variable with the highest index within the current alarm, guaranteed to be not 0.</param>
        /// <param name="sb">String builder that receives the generated code.</param>
        private delegate void LatchVarArrayDelegate(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// Defines the signature of a method delegate that can be called for each single alarm message, thus allowing array 
        /// declaration/definition that spans all messages of all alarms.
        /// </summary>
        /// <param name="iAlarmIndex">Index of the current alarm, beginning from 0.</param>
        /// <param name="iMessageIndex">Index of the message, beginning from 1.</param>
        /// <param name="sb">String builder that receives the generated code.</param>
        private delegate void SingleMessageDelegate(int iAlarmIndex, int iMessageIndex, StringBuilder sb);

        /// <summary>
        /// Defines the signature of a method delegate that can be called for each alarm message, thus allowing array 
        /// declaration/definition that spans all messages of all alarms.
        /// </summary>
        /// <param name="iAlarmIndex">Index of the current alarm, beginning from 0.</param>
        /// <param name="iMaxArrayIndex">Index of the message with the highest index within the current alarm, guaranteed to be not 0.</param>
        /// <param name="sb">String builder that receives the generated code.</param>
        private delegate void MessageArrayDelegate(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// This class is intended for internal use only.
        /// Used as a lookup value in the dictionary of alarm IDs to alarm array positions.
        /// </summary>
        private class AlarmInfo
        {
            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="AlarmInfo"/> class.
            /// </summary>
            /// <param name="stArrayName">Name of the array.</param>
            /// <param name="iIndex">Index of the alarm object within the array.</param>
            internal AlarmInfo(string stArrayName, int iIndex)
            {
                // Both values are fixed at construction; ArrayName is either "gen_ArrAllAlarms" or
                // "gen_ArrAllEvents" as chosen in MethodGetAlarmsImplementation, and the index is
                // zero-based within that array only.
                _stArrayName = stArrayName;
                _iIndex = iIndex;
            }
            #endregion

            #region Properties

            internal string ArrayName
            {
                get
                {
                    return _stArrayName;
                }
            }

            internal int Index
            {
                get
                {
                    return _iIndex;
                }
            }

            #endregion


            #region Private Members

            private string _stArrayName;
            private int _iIndex;

            #endregion
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Writes the pou element first, then closes it so that every method element is a sibling
        /// carrying pou-id = FbInstanceGuid. The codeTables list is handed to
        /// Utils.AddMethodImplementation and to every helper GenerateCode call, so it collects
        /// entries from the whole group in one pass. Each declaration and implementation property
        /// is evaluated as it is written, which means alarm data is read many times during one
        /// call.
        /// </summary>
        protected override string GenerateLanguageModel(List<List<string>> codeTables)
        {
            StringWriter sw = null;
            XmlTextWriter writer = null;
            try
            {
                // The XmlTextWriter writes into the StringWriter; its pending output only reaches
                // sw when it is closed in the finally block, which is why the result is read after
                // the finally block.
                sw = new StringWriter();
                writer = new XmlTextWriter(sw);

                writer.WriteStartElement("pou");
                // Every method element below repeats this same GUID as its pou-id; a different
                // value there would detach the method from this function block.
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", AlarmGroupFbName);

                writer.WriteStartElement("interface");
                // WriteString escapes XML-special characters in these attribute texts, while the
                // declaration itself goes in through WriteRaw unchanged.
                writer.WriteString(CompatibilityDataserverHiddenItemAttribute);
                writer.WriteString(CompatibilityAttributeDataserverIgnoreParent);
                writer.WriteString(Utils.AttributeNoPrecompileChecks);
                writer.WriteRaw(FbDeclaration);
                writer.WriteEndElement();

                writer.WriteStartElement("body");
                writer.WriteRaw(FbImplementation);
                writer.WriteEndElement();
                // The first WriteEndElement closes body and the second closes pou, so the
                // following method elements are written at the same level as pou, not inside it.
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                // The IsDeactivated method has two stored GUIDs and the compiler version picks
                // one; the Guid.Empty initial value is always overwritten by one branch or the
                // other.
                Guid guid = Guid.Empty;
                if (CompilerVersions.GE_V35_1) 
                {
                    guid = _alarmGroupObject.LanguageModelData.MethodIsDeactivatedGuid_GE_3_5_1_0; 
                }
                else
                {
                    guid = _alarmGroupObject.LanguageModelData.MethodIsDeactivatedGuid_LT_3_5_1_0;
                }
                writer.WriteAttributeString("id", guid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_IS_DEACTIVATED);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodIsDeactivatedDeclaration);
                writer.WriteEndElement();
                // The implementation text and codeTables go to Utils.AddMethodImplementation,
                // which writes the body into the still-open method element; the following
                // WriteEndElement then closes that method.
                Utils.AddMethodImplementation(MethodIsDeactivatedImplementation, writer, codeTables);
                writer.WriteEndElement();

                // Every remaining method repeats the same sequence: open method, write id, pou-id
                // and name, write the raw declaration inside interface, add the implementation,
                // close method. A new method only needs its own GUID from LanguageModelData and a
                // declaration/implementation property pair.
                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetAlarmsGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_ALARMS);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetAlarmsDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetAlarmsImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetEventsGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_EVENTS);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetEventsDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetEventsImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodSetActiveAlarmDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodSetActiveAlarmImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmCountGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM_COUNT);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodSetActiveAlarmCountDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodSetActiveAlarmCountImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetValueProviderGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_VALUE_PROVIDER);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetValueProviderDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetValueProviderImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextListNameGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_TEXTLIST_NAME);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetTextListNameDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetTextListNameImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEventGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_RAISE_EVENT);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodRaiseEventDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodRaiseEventImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEvent2Guid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_RAISE_EVENT2);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodRaiseEvent2Declaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodRaiseEvent2Implementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetNameGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_NAME);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetNameDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetNameImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetInternalIDGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_INTERNAL_ID);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetInternalIDDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetInternalIDImplementation, writer, codeTables);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringIDGuid.ToString());
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", METHOD_GET_STRING_ID);
                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodGetStringIDDeclaration);
                writer.WriteEndElement();
                Utils.AddMethodImplementation(MethodGetStringIDImplementation, writer, codeTables);
                writer.WriteEndElement();

                // GetTextID, GetStringID2, FB_Init and FB_Reinit are emitted only when their
                // respective compiler-version flags hold; for older compilers the FB has none of
                // them.
                if (CompilerVersions.GE_V35_8)
                {
                    writer.WriteStartElement("method");
                    writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextIDGuid.ToString());
                    writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    writer.WriteAttributeString("name", METHOD_GET_TEXT_ID);
                    writer.WriteStartElement("interface");
                    writer.WriteRaw(MethodGetTextIDDeclaration);
                    writer.WriteEndElement();
                    Utils.AddMethodImplementation(MethodGetTextIDImplementation, writer, codeTables);
                    writer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_10)
                {
                    writer.WriteStartElement("method");
                    writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringID2Guid.ToString());
                    writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    writer.WriteAttributeString("name", METHOD_GET_STRING_ID2);
                    writer.WriteStartElement("interface");
                    writer.WriteRaw(MethodGetStringID2Declaration);
                    writer.WriteEndElement();
                    Utils.AddMethodImplementation(MethodGetStringID2Implementation, writer, codeTables);
                    writer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_6)
                {
                    writer.WriteStartElement("method");
                    writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodFB_InitGuid.ToString());
                    writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    writer.WriteAttributeString("name", METHOD_FB_INIT);
                    writer.WriteStartElement("interface");
                    writer.WriteRaw(MethodFbInitDeclaration);
                    writer.WriteEndElement();
                    Utils.AddMethodImplementation(MethodFbInitImplementation, writer, codeTables);
                    writer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_8)
                {
                    writer.WriteStartElement("method");
                    writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
                    writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    writer.WriteAttributeString("name", METHOD_FB_REINIT);
                    writer.WriteStartElement("interface");
                    writer.WriteRaw(MethodFbReinitDeclaration);
                    writer.WriteEndElement();
                    Utils.AddMethodImplementation(MethodFbReinitImplementation, writer, codeTables);
                    writer.WriteEndElement();
                }

                // Helper generator output is appended as raw text after all method elements, in
                // this fixed order; the FB declaration only declares instances of these helper FBs
                // when the generator's ContainsCode is true.
                writer.WriteRaw(_expressionEvaluatorGenerator.GenerateCode(codeTables));
                writer.WriteRaw(_changeEvaluatorGenerator.GenerateCode(codeTables));
                writer.WriteRaw(_deactivatorGenerator.GenerateCode(codeTables));
                writer.WriteRaw(_valueProviderGenerator.GenerateCode(codeTables));

                // Before V3.5.8 the alarm enum is always added; from V3.5.8 on it is added only
                // when the group has at least one alarm, so a null or empty Alarms array yields no
                // enum.
                bool addEnumToLanguageModel = true;

                if (CompilerVersions.GE_V35_8)
                {
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    addEnumToLanguageModel = (alarms != null) && 0 < alarms.Length;
                }

                if (addEnumToLanguageModel)
                {
                    writer.WriteRaw(_alarmEnumGenerator.GenerateCode(codeTables));
                }

                if (CompilerVersions.GE_V35_8)
                {
                    // Emitted under the same GE_V35_8 flag that makes FbDeclaration declare
                    // gen_Instance_InhibitOnlineChange of this generator's FB type.
                    writer.WriteRaw(_inhibitOnlineChangeGenerator.GenerateCode(codeTables));
                }
            }
            finally
            {
                // Closing the XML writer first flushes its buffered text into sw; closing sw
                // afterwards leaves its accumulated text readable for the return below.
                if (writer != null)
                {
                    writer.Close();
                }

                if (sw != null)
                {
                    sw.Close();
                }
            }

            // Reached only when no exception occurred inside the try block; any exception from a
            // generator or property propagates after the writers are closed.
            return sw.ToString();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The enum generator must be created before the four generators that receive it; the
        /// inhibit-online-change generator and the library identifiers need no enum.
        /// </summary>
        internal AlarmGroupSTCodeGenerator(AlarmGroupObject alarmGroupObject)
            : base(alarmGroupObject)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = new AlarmEnumGenerator(alarmGroupObject);
            _expressionEvaluatorGenerator = new ExpressionEvaluatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _changeEvaluatorGenerator = new ChangeEvaluatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _deactivatorGenerator = new DeactivatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _valueProviderGenerator = new ValueProviderGenerator(alarmGroupObject, _alarmEnumGenerator);
            _inhibitOnlineChangeGenerator = new InhibitOnlineChangeGenerator(alarmGroupObject);
            _libraryIdentifiers = new NamespacePrefixedLibraryIdentifiers();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Example: a group named "Line1" gives the instance name "gen_Inst_Line1_AlarmGroup".
        /// </summary>
        internal static string GetAlarmGroupFbInstanceName(string stAlarmGroupName)
        {
            return string.Format("gen_Inst_{0}_AlarmGroup", stAlarmGroupName);
        }

        /// <summary>
        /// Example: a group named "Line1" gives the FB type name "__Alm_Line1_AlarmGroup"; the same
        /// name is used as the pou name attribute and in FUNCTION_BLOCK.
        /// </summary>
        internal static string GetAlarmGroupFbName(string stAlarmGroupName)
        {
            return string.Format("{0}{1}_AlarmGroup", "__Alm_", stAlarmGroupName);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Recomputed from the meta object's name on every access.
        /// </summary>
        private string AlarmGroupFbName
        {
            get
            {
                return GetAlarmGroupFbName(_alarmGroupObject.MetaObject.Name);
            }
        }

        /// <summary>
        /// Counts alarms whose observation type is set and is not Event. Example: types [Bool,
        /// Event, none, ValueChange] give AlarmCount 2 and EventCount 1 while Alarms.Length is 4;
        /// alarms without an observation type are in neither count but are still in Alarms.Length.
        /// </summary>
        private int AlarmCount
        {
            get
            {
                int result = 0;

                if (_alarmGroupObject.Alarms != null)
                {
                    foreach (IAlarm alarm in _alarmGroupObject.Alarms)
                    {
                        IObservationType observationType = alarm.ObservationType;
                        if ((observationType != null) && (ObservationType.Event != observationType.Type))
                        {
                            ++result;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The complement of AlarmCount over alarms with an observation type; the two counts size
        /// gen_ArrAllEvents and gen_ArrAllAlarms, and the first pass in
        /// MethodGetAlarmsImplementation numbers slots in exactly these two groups.
        /// </summary>
        private int EventCount
        {
            get
            {
                int result = 0;

                if (_alarmGroupObject.Alarms != null)
                {
                    foreach (IAlarm alarm in _alarmGroupObject.Alarms)
                    {
                        IObservationType observationType = alarm.ObservationType;
                        if ((observationType != null) && (ObservationType.Event == observationType.Type))
                        {
                            ++result;
                        }
                    }
                }

                return result;
            }
        }
        #endregion

        #region Code

        #region FB

        /// <summary>
        /// Assembles the FB's declaration from optional fragments, each left empty when not needed.
        /// Totals differ on purpose: cntAlarms counts every alarm and sizes the pointer arrays,
        /// while AlarmCount and EventCount size the typed alarm and event arrays.
        /// </summary>
        private string FbDeclaration
        {
            get
            {
                // Total alarm count including alarms without observation type; it becomes the
                // upper bound cntAlarms - 1 for genp_ArrActiveAlarms and
                // gen_ArrAllAlarmsAndEvents, e.g. 4 alarms give ARRAY[0..3].
                int cntAlarms = 0;
                if (_alarmGroupObject.Alarms != null)
                {
                    cntAlarms = _alarmGroupObject.Alarms.Length;
                }
                int iAlarmCount = AlarmCount;
                int iEventCount = EventCount;

                // From V3.5.1 this attribute line precedes every generated helper and
                // observation-type instance declaration; before that the fragments carry an empty
                // line in its place.
                string stGeneratedAttribute = string.Empty;
                if (CompilerVersions.GE_V35_1)
                {
                    stGeneratedAttribute = "{attribute 'DataSourceIgnore'}";
                }

                // The instance names gen_exprEvaluator, gen_changeEvaluator, gen_Deactivator and
                // gen_ValueProvider declared here are the names the GetAlarms and GetValueProvider
                // bodies refer to, so they must stay in step.
                string stExprEvaluatorDeclaration = string.Empty;
                if (_expressionEvaluatorGenerator.ContainsCode)
                {
                    stExprEvaluatorDeclaration = string.Format(
                        "{{implicit on}}\r\n{0}\r\ngen_exprEvaluator : {1};\r\n{{implicit off}}"
                        , stGeneratedAttribute, _expressionEvaluatorGenerator.ExpressionEvaluatorFbName);
                }

                string stChangeEvaluatorDeclaration = string.Empty;
                if (_changeEvaluatorGenerator.ContainsCode)
                {
                    stChangeEvaluatorDeclaration = string.Format(
                        "{{implicit on}}\r\n{0}\r\ngen_changeEvaluator : {1};\r\n{{implicit off}}"
                        , stGeneratedAttribute, _changeEvaluatorGenerator.ChangeEvaluatorFbName);
                }

                string stDeactivatorDeclaration = string.Empty;
                if (_deactivatorGenerator.ContainsCode)
                {
                    stDeactivatorDeclaration = string.Format(
                        "{{implicit on}}\r\n{0}\r\ngen_Deactivator : {1};\r\n{{implicit off}}"
                        , stGeneratedAttribute, _deactivatorGenerator.DeactivatorFbName);
                }

                string stValueProviderDeclaration = string.Empty;
                if (_valueProviderGenerator.ContainsCode)
                {
                    stValueProviderDeclaration = string.Format(
                        "{{implicit on}}\r\n{0}\r\ngen_ValueProvider : {1};\r\n{{implicit off}}"
                        , stGeneratedAttribute, _valueProviderGenerator.ValueProviderFbName);
                }

                // One observation-type instance per expression or value-change alarm, named with
                // the alarm's one-based position in the full array, so numbers can have gaps.
                // Example: alarms [Event, Bool, ValueChange] give gen_ObservationType2 and
                // gen_ObservationType3. GetAlarms uses the same i + 1 numbering.
                string stObservationTypeDeclaration = string.Empty;
                
                // Only checked when at least one non-event alarm exists; event alarms and alarms
                // without observation type never get an instance, because the switch leaves
                // stObservationTypeFb null for them.
                if (0 < iAlarmCount)
                {
                    IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                    StringBuilder sb = new StringBuilder();

                    for (int i = 0; i < allAlarms.Length; ++i)
                    {
                        string stObservationTypeFb = null;
                        
                        IObservationType observationTypeObject = allAlarms[i].ObservationType;
                        if (observationTypeObject != null)
                        {
                            switch (observationTypeObject.Type)
                            {
                                case ObservationType.BoolExpression:
                                case ObservationType.SintExpression:
                                case ObservationType.IntExpression:
                                case ObservationType.DintExpression:
                                case ObservationType.RealExpression:
                                    stObservationTypeFb = _libraryIdentifiers.ExpressionObservationType;
                                    break;

                                case ObservationType.ValueChange:
                                    stObservationTypeFb = _libraryIdentifiers.ChangeObservationType;
                                    break;
                            }

                            if (false == string.IsNullOrEmpty(stObservationTypeFb))
                            {
                                // Separates entries with a newline but puts none before the first,
                                // so the attribute and declaration of each entry share a single
                                // line.
                                if (0 < sb.Length)
                                {
                                    sb.AppendLine();
                                }

                                sb.Append(stGeneratedAttribute);

                                sb.Append(string.Format("\tgen_ObservationType{0} : {1};", (i + 1), stObservationTypeFb));
                            }
                        }
                    }
                    stObservationTypeDeclaration = sb.ToString();
                }

                // Declares stTextList, the string that GetTextListName returns the address of.
                string stTextListNameAssignment = TextListNameAssignment;

                string stAlarmsInstanceDeclaration = string.Empty;
                string stEventsInstanceDeclaration = string.Empty;
                string stAlarmsAndEventsInstanceDeclaration = string.Empty;
                // Zero-based typed arrays sized by kind. Example: AlarmCount 2 gives ARRAY[0..1]
                // for gen_ArrAllAlarms; a count of zero omits the array entirely.
                if (0 < iAlarmCount)
                {
                    stAlarmsInstanceDeclaration = string.Format(
                        "gen_ArrAllAlarms : ARRAY[0..{0}] OF {1}Alarm;",
                        iAlarmCount - 1,
                        "AlarmManager.");
                }

                if (0 < iEventCount)
                {
                    stEventsInstanceDeclaration = string.Format(
                        "gen_ArrAllEvents : ARRAY[0..{0}] OF {1}Alarm;",
                        iEventCount - 1,
                        "AlarmManager.");
                }

                // Holds one pointer per alarm at its overall position; GetAlarms fills entries
                // only for alarms with an observation type.
                if (0 < cntAlarms)
                {
                    stAlarmsAndEventsInstanceDeclaration = string.Format(
                        "gen_ArrAllAlarmsAndEvents : ARRAY[0..{0}] OF POINTER TO {1}Alarm;"
, cntAlarms - 1
, "AlarmManager.");

                }

                string stExactSizeEnsuringMemberDeclaration = string.Empty;
                if (CompilerVersions.GE_V35_1)
                {
                    // Appending to an empty string here is simply an assignment of the single BYTE
                    // declaration.
                    stExactSizeEnsuringMemberDeclaration += string.Format("{0} : BYTE;", EXACT_SIZE_ENSURING_MEMBER);
                }

                // The interface name is written after the "AlarmManager." prefix ({3}{18} in the
                // format below), giving AlarmManager.IAlarmGroup, or AlarmManager.IAlarmGroup2
                // from V3.5.8.
                string stImplementedInterface = "IAlarmGroup";
                string stLatchVarDeclarations = string.Empty;
                string stMessageDeclarations = string.Empty;
                string stInhibitOnlineChangeInstanceDeclaration = string.Empty;
                if (CompilerVersions.GE_V35_8)
                {
                    stImplementedInterface = "IAlarmGroup2";
                    // i'' - declarations of latch variables
                    if (0 < cntAlarms)
                    {
                        // Declarations are walked for every alarm, including those without
                        // observation type, using the same position index i that GetAlarms uses
                        // when it assigns the matching pointers.
                        IAlarm[] alarms = _alarmGroupObject.Alarms;

                        StringBuilder sbLatchVarDeclarations = new StringBuilder();
                        StringBuilder sbMessageDeclarations = new StringBuilder();

                        for (int i = 0; i < alarms.Length; ++i)
                        {
                            ProcessLatchVariables(
                                alarms[i]
                                , i
                                , sbLatchVarDeclarations
                                , new SingleLatchVarDelegate(SingleLatchVarDeclaration)
                                , new LatchVarArrayDelegate(LatchVarArrayDeclaration));

                            ProcessMessages(
                                alarms[i]
                                , i
                                , sbMessageDeclarations
                                , new SingleMessageDelegate(SingleMessageDeclaration)
                                , new MessageArrayDelegate(MessageArrayDeclaration));
                        }

                        stLatchVarDeclarations = sbLatchVarDeclarations.ToString();
                        stMessageDeclarations = sbMessageDeclarations.ToString();
                    }

                    // The hidden attribute is only added for compilers from V3.5.8 up to, but not
                    // including, V3.5.17.
                    string stHiddenAttribute = string.Empty;
                    if (false == CompilerVersions.GE_V35_17)
                    {
                        // not required anymore from V3.5.17.0 
                        stHiddenAttribute = string.Format("{{attribute '{0}'}}", "DataSourceHiddenItem");
                    }

                    stInhibitOnlineChangeInstanceDeclaration = string.Format(
                        "\r\n                        {{implicit on}}\r\n                        {0}\r\n\t                    gen_Instance_InhibitOnlineChange : {1};\r\n\t                    {{implicit off}}\r\n                    "
                        , stHiddenAttribute
                        , _inhibitOnlineChangeGenerator.InhibitOnlineChangeFbName);
                }

                string fbDeclaration = string.Format(
                    "\r\n{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2} EXTENDS {3}AlarmGroup IMPLEMENTS {3}{18}\r\n{{implicit off}}\r\nVAR\r\n\tbInitialized : BOOL := FALSE;\r\n\t{4}\r\n\t{5}\r\n\tgenp_ArrActiveAlarms : ARRAY[0..{6}] OF POINTER TO {3}Alarm;\r\n\tiCountActiveAlarms : INT;\r\n{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}\r\nEND_VAR\r\n",
                    CompatibilityAttributeDataserverLanguageModelProvider,
                    _alarmGroupObject.MessageGuidPragma,
                    AlarmGroupFbName,
                    "AlarmManager.", 
                    stAlarmsInstanceDeclaration,
                    stEventsInstanceDeclaration,
                    cntAlarms - 1,
                    stLatchVarDeclarations,
                    stMessageDeclarations,
                    stExprEvaluatorDeclaration,
                    stObservationTypeDeclaration,
                    stDeactivatorDeclaration,
                    stChangeEvaluatorDeclaration,
                    stValueProviderDeclaration,
                    stTextListNameAssignment,
                    stAlarmsAndEventsInstanceDeclaration,
                    stInhibitOnlineChangeInstanceDeclaration,
                    stExactSizeEnsuringMemberDeclaration,
                    stImplementedInterface
                    );

                return fbDeclaration;
            }
        }

        private string FbImplementation
        {
            get
            {
                // there is nothing to be done in the FB body
                return string.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
            }
        }
        #endregion

        #region methods
        #region 'FB_Reinit'
        /// <summary>
        /// Declared only from V3.5.8, like the method element that carries it.
        /// </summary>
        private string MethodFbReinitDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : BOOL", _alarmGroupObject.MessageGuidPragma, METHOD_FB_REINIT);
            }
        }

        private string MethodFbReinitImplementation
        {
            get
            {
                // Calls FB_Init with both inputs FALSE; in the generated FB_Init body the reset
                // runs only when bInCopyCode is TRUE, so this call skips it.
                return "FB_Init(FALSE, FALSE);";
            }
        }
        #endregion

        #region IsDeactivated
        private string MethodIsDeactivatedDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : BOOL\n", _alarmGroupObject.MessageGuidPragma, METHOD_IS_DEACTIVATED);
            }
        }

        private string MethodIsDeactivatedImplementation
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(_alarmGroupObject.MessageGuidPragma);

                string stDeactivation = _alarmGroupObject.Deactivation;
                if (false == string.IsNullOrEmpty(stDeactivation))
                {
                    builder.AppendFormat(
                        "{0} := {1}{2};"
                        , METHOD_IS_DEACTIVATED
                        , Utils.GetErrorPositionPragma(EditorPosition.Header)
                        , stDeactivation
                        );
                }

                return builder.ToString();
            }
        }
        #endregion

        #region GetAlarms
        /// <summary>
        /// From V3.5.9 the declaration carries the no-precompile-checks attribute. The return type
        /// names an array with bound [0..0], but the body returns the address of gen_ArrAllAlarms
        /// and reports its real length through iAlarmCount.
        /// </summary>
        private string MethodGetAlarmsDeclaration
        {
            get
            {
                string stHiddenAttribute = string.Empty;

                if (CompilerVersions.GE_V35_9)
                {
                    stHiddenAttribute = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
                }

                string stInterface = string.Format(
                    "{0}{1}METHOD GetAlarms : POINTER TO ARRAY [0..0] OF {2}Alarm\r\nVAR_OUTPUT\r\n\tiAlarmCount\t: INT;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , stHiddenAttribute
                    , "AlarmManager."
                    );

                return stInterface;
            }
        }

        /// <summary>
        /// Generates the one-time initialization of all alarm objects plus the return of
        /// gen_ArrAllAlarms. Two passes are needed: the first assigns every alarm its array and
        /// index, so the second can resolve HigherPrioAlarm references to alarms that appear later
        /// in the list.
        /// </summary>
        private string MethodGetAlarmsImplementation
        {
            get
            {
                int cntAlarms = 0;

                string stInitInstances = string.Empty;
                StringBuilder sbInitInstances = null;
                IAlarm[] alarms = _alarmGroupObject.Alarms;

                if (alarms != null)
                {
                    cntAlarms = alarms.Length;

                    // Assigning the appropriate index of the array to every alarm object
                    Dictionary<string,AlarmInfo> Alarms =
                        new Dictionary<string,AlarmInfo>();

                    // Both counters start at -1 and are incremented before use, so the first slot
                    // of each kind is 0. Example: [Bool, Event, ValueChange, Event] map to
                    // gen_ArrAllAlarms[0], gen_ArrAllEvents[0], gen_ArrAllAlarms[1],
                    // gen_ArrAllEvents[1].
                    int ObservationAlarms = -1;
                    int EventAlarms = -1;
                    
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        IObservationType observationType = alarms[i].ObservationType;
                        int iArrIndex = 0;
                        string stArrayName = null;
                        if (observationType != null)
                        {
                            if(ObservationType.Event == observationType.Type)
                            {
                                EventAlarms++;
                                iArrIndex = EventAlarms;
                                stArrayName = "gen_ArrAllEvents";
                            }
                            else
                            {
                                ObservationAlarms++;
                                iArrIndex = ObservationAlarms;
                                stArrayName = "gen_ArrAllAlarms";
                            }
                            // Dictionary.Add throws ArgumentException if two alarms share an ID;
                            // alarms without observation type are not added and therefore cannot
                            // be targets of a higher-priority link.
                            Alarms.Add(alarms[i].ID, new AlarmInfo(stArrayName, iArrIndex));
                        }
                    }

                    string stEnumName = _alarmEnumGenerator.EnumName;
                    sbInitInstances = new StringBuilder();
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        IObservationType observationType = alarms[i].ObservationType;

                        if (observationType != null)
                        {
                            // The lookup cannot miss, because the first pass added an entry under
                            // exactly the same observation-type condition.
                            AlarmInfo alarmInfo = Alarms[alarms[i].ID];
                            string stObservationTypeAssignment = null;

                            AlarmClassObject alarmClass = null;

                            string stAlarmClassAssignment = GetAlarmClassAssignment(alarms[i], alarmInfo.ArrayName, alarmInfo.Index, out alarmClass);

                            switch (observationType.Type)
                            {
                                case ObservationType.BoolExpression:
                                case ObservationType.SintExpression:
                                case ObservationType.IntExpression:
                                case ObservationType.DintExpression:
                                case ObservationType.RealExpression:
                                    stObservationTypeAssignment = "m_expressionEvaluator := gen_exprEvaluator";
                                    break;
                                case ObservationType.ValueChange:
                                    stObservationTypeAssignment = "m_itfChangeEvaluator := gen_changeEvaluator";
                                    break;
                                case ObservationType.Event:
                                    if (CompilerVersions.GE_V35_12)
                                    {
                                        if ((alarmClass != null)
                                                && (AcknowledgeMethod.SingleAck != alarmClass.AcknowledgeMethod)
                                                && (AcknowledgeMethod.Repeated != alarmClass.AcknowledgeMethod))
                                        {
                                            sbInitInstances.Append(_alarmGroupObject.MessageGuidPragma);
                                            sbInitInstances.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmClass));
                                            sbInitInstances.AppendLine(Utils.GetPrecompileErrorPragma(Strings.EventNoACKorREP_Error));
                                        }
                                    }
                                    else if ((alarmClass != null)
                                            && (AcknowledgeMethod.SingleAck != alarmClass.AcknowledgeMethod))
                                    {
                                        sbInitInstances.Append(_alarmGroupObject.MessageGuidPragma);
                                        sbInitInstances.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmClass));
                                        sbInitInstances.AppendLine(Utils.GetPrecompileErrorPragma(Strings.EventNoACK_Error));
                                    }
                                    break;
                            }

                            if (0 < sbInitInstances.Length)
                            {
                                sbInitInstances.AppendLine();
                            }

                            // This passes the per-kind index; GetMinPendingTimeAssignment picks
                            // the typed array from the alarm's observation type.
                            string stMinPendingTime = GetMinPendingTimeAssignment(alarms[i], alarmInfo.Index);

                            // Fully qualified enum member for this alarm, e.g.
                            // EnumName.MemberName, taken from the shared enum generator.
                            string stEnumMemberName = stEnumName + "." + _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID);

                            // Per-alarm block: sets m_uiId to the enum member and m_udiId to
                            // InternalID, registers THIS^ as its group, inserts class and
                            // minimum-pending-time lines, and stores the address at the overall
                            // position i. Example: the second alarm, first event, ends with
                            // gen_ArrAllAlarmsAndEvents[1] := ADR(gen_ArrAllEvents[0]).
                            sbInitInstances.AppendFormat(
                                "{0}[{1}].m_uiId := {2};\r\n\t{0}[{1}].m_udiId := {5};\r\n\t{0}[{1}].SetAlarmGroup(THIS^);\r\n\t{3}\r\n\t{4}\r\n\tgen_ArrAllAlarmsAndEvents[{6}] := ADR({0}[{1}]);"
                                , alarmInfo.ArrayName
                                , alarmInfo.Index
                                , stEnumMemberName
                                , stAlarmClassAssignment
                                , stMinPendingTime
                                , alarms[i].InternalID
                                , i
                                );

                            // Only expression and value-change alarms reach this; it wires
                            // gen_ObservationType{i+1}, declared in FbDeclaration under the same
                            // numbering, into the alarm object. The text follows the previous line
                            // directly without a newline.
                            if (false == string.IsNullOrEmpty(stObservationTypeAssignment))
                            {
                                sbInitInstances.AppendFormat(
                                    "gen_ObservationType{0}.m_uiID := {1};\r\ngen_ObservationType{0}.{2};\r\n{3}[{4}].SetObservationType(gen_ObservationType{0});"
                                    , i + 1 
                                    , stEnumMemberName
                                    , stObservationTypeAssignment
                                    , alarmInfo.ArrayName
                                    , alarmInfo.Index);
                            }

                            // Any alarm with its own deactivation expression is attached to the
                            // single gen_Deactivator instance.
                            if (string.IsNullOrEmpty(alarms[i].Deactivation) == false)
                            {
                                sbInitInstances.AppendFormat(
                                      "\r\n{0}[{1}].SetDeactivator(gen_Deactivator);"
                                      , alarmInfo.ArrayName
                                      , alarmInfo.Index);
                            }

                            // A reference whose ID is unknown, or belongs to an alarm without
                            // observation type, is not found in the dictionary and silently
                            // produces no SetHigherPrioAlarm line.
                            if (string.IsNullOrEmpty(alarms[i].HigherPrioAlarm) == false)
                            {
                                AlarmInfo higherPrioAlarmInfo = null;
                                if (Alarms.TryGetValue(alarms[i].HigherPrioAlarm, out higherPrioAlarmInfo))
                                {
                                    sbInitInstances.AppendFormat(
                                        "\r\n{0}[{1}].SetHigherPrioAlarm({2}[{3}]);"
                                        , alarmInfo.ArrayName
                                        , alarmInfo.Index
                                        , higherPrioAlarmInfo.ArrayName
                                        , higherPrioAlarmInfo.Index);
                                }
                            }
                        }

                        // This runs only for alarms with an observation type, because for the
                        // others gen_ArrAllAlarmsAndEvents[i] is never assigned in this
                        // block.
                        if (CompilerVersions.GE_V35_8 && observationType != null)
                        {
                            // ii'' - LatchVariable assignments
                            ProcessLatchVariables(alarms[i], i, sbInitInstances, new SingleLatchVarDelegate(SingleLatchVarImplementation), new LatchVarArrayDelegate(LatchVarArrayImplementation));
                            // iii'' - Message assignments
                            ProcessMessages(alarms[i], i, sbInitInstances, new SingleMessageDelegate(SingleMessageImplementation), new MessageArrayDelegate(MessageArrayImplementation));
                        }
                    }

                    // By now the text holds, for each alarm with an observation type, its init
                    // lines and, from V3.5.8, the latch-variable and message pointer assignments.
                    // Those assignments dereference gen_ArrAllAlarmsAndEvents[i], which the
                    // per-alarm block above has just set.
                    stInitInstances = sbInitInstances.ToString();
                }

                // The group-wide pointer m_papAlarms is only set when the group has alarms; with
                // none, gen_ArrAllAlarmsAndEvents is not even declared.
                string stGenArrAllAlarmsAndEventsAssign = string.Empty;

                if (0 < cntAlarms)
                {
                    stGenArrAllAlarmsAndEventsAssign = "m_papAlarms := ADR(gen_ArrAllAlarmsAndEvents);";
                }

                // The builder is replaced for the final body. All init code sits inside IF NOT
                // bInitialized, so it runs on the first GetAlarms call only, until FB_Init resets
                // the flag. m_iCountAlarms is the total count, including alarms without
                // observation type.
                sbInitInstances = new StringBuilder();
                
                sbInitInstances.Append(
                    string.Format(
                    "{0}IF NOT bInitialized THEN\r\n\t{1}\r\n\t{2}\r\n\tm_iCountAlarms := {3};\r\n\tbInitialized := TRUE;\r\nEND_IF\r\n",
                    _alarmGroupObject.MessageGuidPragma,
                    stInitInstances,
                    stGenArrAllAlarmsAndEventsAssign,
                    cntAlarms));

                // With no non-event alarms, neither the return value nor iAlarmCount is assigned;
                // AlarmCount is recomputed by walking all alarms on each of its two reads.
                if (0 < AlarmCount)
                {
                    sbInitInstances.Append(
                        string.Format(
                        "{0}GetAlarms := ADR(gen_ArrAllAlarms);\r\niAlarmCount := {1};",
                        _alarmGroupObject.MessageGuidPragma,
                        AlarmCount));
                }

                return sbInitInstances.ToString();
            }
        }
        #endregion

        #region GetEvents
        private string MethodGetEventsDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD GetEvents : POINTER TO ARRAY [0..0] OF {1}Alarm\r\nVAR_OUTPUT\r\n\tiEventCount\t: INT;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , "AlarmManager."
                    );
                return stInterface;
            }
        }

        /// <summary>
        /// Only returns the address and count; the event objects themselves are initialized solely
        /// inside the one-time block in GetAlarms.
        /// </summary>
        private string MethodGetEventsImplementation
        {
            get
            {
                StringBuilder sbInitInstances = new StringBuilder();

                if (0 < EventCount)
                {
                    sbInitInstances.Append(
                        string.Format(
                        "{0}GetEvents := ADR(gen_ArrAllEvents);\r\niEventCount := {1};",
                        _alarmGroupObject.MessageGuidPragma,
                        EventCount)
                        );
                }

                return sbInitInstances.ToString();
            }
        }
        #endregion

        #region SetActiveAlarm
        private string MethodSetActiveAlarmDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD SetActiveAlarm\r\nVAR_INPUT\r\n\tiIndex : INT;\r\n\tpAlarm : POINTER TO {1}Alarm;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , "AlarmManager."
                    );

                return stInterface;
            }
        }

        /// <summary>
        /// Writes the caller's pointer into genp_ArrActiveAlarms at the caller's index; that array
        /// has cntAlarms entries, 0 to cntAlarms - 1.
        /// </summary>
        private string MethodSetActiveAlarmImplementation
        {
            get
            {
                return string.Format(
                    "{0}genp_ArrActiveAlarms[iIndex] := pAlarm;",
                    _alarmGroupObject.MessageGuidPragma);
            }
        }
        #endregion

        #region SetActiveAlarmCount
        private string MethodSetActiveAlarmCountDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD SetActiveAlarmCount\r\nVAR_INPUT\r\n\tiCount\t: INT;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , "AlarmManager."
                    );

                return stInterface;
            }
        }

        private string MethodSetActiveAlarmCountImplementation
        {
            get
            {
                // iCountActiveAlarms is the same counter the older RaiseEvent code uses as the
                // next free slot in genp_ArrActiveAlarms.
                return string.Format(
                    "{0}iCountActiveAlarms := iCount;",
                    _alarmGroupObject.MessageGuidPragma);
            }
        }
        #endregion

        #region FB_Init
        private string MethodFbInitDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tbInitRetains : BOOL;\r\n\tbInCopyCode : BOOL;\r\nEND_VAR", _alarmGroupObject.MessageGuidPragma, METHOD_FB_INIT);
            }
        }

        private string MethodFbInitImplementation
        {
            get
            {
                // When bInCopyCode is TRUE, the initialization flag and active-alarm counter are
                // reset, so the next GetAlarms call repeats the whole initialization block and
                // rebuilds all pointers.
                return "IF bInCopyCode THEN bInitialized := FALSE; iCountActiveAlarms := 0; END_IF";
            }
        }
        #endregion

        #region GetValueProvider
        private string MethodGetValueProviderDeclaration
        {
            get
            {
                return string.Format("{0}METHOD GetValueProvider : {1}IValueProvider\r\n",
                    _alarmGroupObject.MessageGuidPragma,
                    "AlarmManager.");
            }
        }

        private string MethodGetValueProviderImplementation
        {
            get
            {
                // Returns the gen_ValueProvider instance only when FbDeclaration declared it,
                // which happens under the same ContainsCode condition; otherwise the body is an
                // empty statement.
                if (_valueProviderGenerator.ContainsCode)
                {
                    return "GetValueProvider := gen_ValueProvider;";
                }
                else
                {
                    return ";";
                }
            }
        }
        #endregion

        #region GetTextListName
        private string MethodGetTextListNameDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : POINTER TO STRING\n", _alarmGroupObject.MessageGuidPragma, METHOD_GET_TEXTLIST_NAME);
            }
        }

        private string MethodGetTextListNameImplementation
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(_alarmGroupObject.MessageGuidPragma);

                sb.AppendFormat(
                    "{0} := ADR(stTextList);"
                    , METHOD_GET_TEXTLIST_NAME
                    );

                if (CompilerVersions.GE_V35_17)
                {
                    try
                    {
                        ITextListObject textList = _alarmGroupObject.TextList;
                        if (textList != null)
                        {
                            sb.AppendFormat("{{IF defined(pou:__{0}__GVL)}};{{END_IF}}", ((IObject)textList).MetaObject.Name);
                        }
                    }
                    catch (TextListNotFoundException)
                    {
                        //Already checked when compiling the st string array declaration above
                    }
                }

                return sb.ToString();
            }
        }

        private string TextListNameAssignment
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                string stTextList = string.Empty;
                int iTextListLength = 1;

                try
                {
                    ITextListObject textList = _alarmGroupObject.TextList;
                    if (textList != null)
                    {
                        stTextList = ((IObject)textList).MetaObject.Name;
                        iTextListLength = stTextList.Length;
                    }
                }
                catch (TextListNotFoundException ex)
                {
                    string message = string.Format(Strings.TextListNotFound_Error, ex.TextListName);
                    sb.AppendLine(Utils.GetPrecompileErrorPragma(message));
                }

                sb.AppendFormat("stTextList : STRING({0}) := '{1}';", iTextListLength, stTextList);
                return sb.ToString();
            }
        }

        #endregion

        #region RaiseEvent
        private string MethodRaiseEventDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tevent : {2}AlarmEvent;\r\nEND_VAR\r\nVAR\r\n\tpAlarm : POINTER TO {2}Alarm;\r\n\tvalueProvider : {2}IValueProvider;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , METHOD_RAISE_EVENT
                    , "AlarmManager."
                    );

                return stInterface;
            }
        }

        /// <summary>
        /// From V3.5.12 all work is forwarded to RaiseEvent2. Older builds emit a CASE over event
        /// alarms only. The running index j counts events in the same order as the first pass in
        /// GetAlarms, so each enum member maps to its own gen_ArrAllEvents slot. A group without
        /// events gets an empty body.
        /// </summary>
        private string MethodRaiseEventImplementation
        {
            get
            {
                if (CompilerVersions.GE_V35_12)
                {
                    // redirect call to RaiseEvent2
                    return "RaiseEvent := RaiseEvent2(event);";
                }

                //old behavior
                StringBuilder sbCaseEntries = new StringBuilder();

                IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                if (allAlarms != null)
                {
                    int j = -1;
                    string stEnumName = _alarmEnumGenerator.EnumName;
                    int cntAlarms = allAlarms.Length;
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        IObservationType observationType = allAlarms[i].ObservationType;
                        if (observationType != null 
                            && ObservationType.Event == observationType.Type)
                        {
                            // the CASE statement
                            if (0 == sbCaseEntries.Length)
                            {
                                // The CASE header is written lazily on the first event found, so
                                // the builder stays empty when the group has no events.
                                sbCaseEntries.AppendLine("CASE event.uiAlarmID OF");
                            }
                            // Example: if alarms 1 and 3 are the only events, they get j = 0 and j
                            // = 1, matching gen_ArrAllEvents[0] and [1].
                            j++;
                            // the AlarmID
                            sbCaseEntries.AppendLine(Utils.GetErrorPositionPragma(
                                allAlarms[i],
                                AlarmProperty.ID));
                            sbCaseEntries.AppendLine(string.Format(
                                "{0}.{1} : ",
                                stEnumName,
                                _alarmEnumGenerator.GetEnumMemberName(allAlarms[i].ID)));
                            
                            // Assign pAlarm and call RaiseEvent
                            sbCaseEntries.AppendLine(string.Format(
                                "\tpAlarm := ADR(gen_ArrAllEvents[{0}]);",
                                j));
                        }
                    }
                    // the ELSE clause is omitted
                    // Closing the case statement
                    if (0 < sbCaseEntries.Length)
                    {
                        sbCaseEntries.AppendLine("END_CASE;");

                        // pAlarm may be inValid() == FALSE for a couple of reasons
                        // (Alarm/Event is part of a not compiled library or a cfg symbol is not recognized).
                        // Continuing with invalid pAlarm can lead to 
                        //      case 1: invalid operation error from AlarmManager behind the scene of RaiseEvent(), because
                        //              the memory location that is referenced by pAlarm may not even be written for the code
                        //              variant library at hand
                        //      case 2: out of bounds access on any array within this group (genp_ArrActiveAlarms, gen_ArrAllAlarms,
                        //              gen_ArrAllEvents, gen_ArrAllAlarmsAndEvents), due to the skipping of SetActiveAlarmCount()
                        //              which may in turn break AlarmManager behind the scene of AlarmGroup.RaiseEvent().

                        // pAlarm may be set to NULL in the event generated code due to the fact that alarms/events (obviously)
                        // cannot be addressed by their position in a list. Instead of that a map is required to abolish the need
                        // of position based alarm access.
                        // Since the depicted situations are no regular and expected behavior we better leave this response
                        // to the user/application by leaving the pAlarm reference untouched, which is already invalid in this case.
                        string stRaiseEventCode = string.Format(
                            "IF pAlarm <> {0}AlarmConstants.NULL THEN\r\n\tIF NOT pAlarm^.IsDeactivated() THEN\r\n\t\tgenp_ArrActiveAlarms[iCountActiveAlarms] := pAlarm;\r\n\t\tiCountActiveAlarms := iCountActiveAlarms + 1;\r\n\t\tRaiseEvent := TRUE;\r\n\t\tpAlarm^.SetState({0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n\t\tpAlarm^.SetTimestamp(event.liPutIntoEventQueueAt, {0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n\t\tvalueProvider := GetValueProvider();\r\n\t\tpAlarm^.RetrieveLatchVar1Value(valueProvider);\r\n\t\tpAlarm^.RetrieveLatchVar2Value(valueProvider);\r\n\tEND_IF\r\nEND_IF",
                            "AlarmManager.");

                        if (CompilerVersions.GE_V35_5)
                        {
                            sbCaseEntries.AppendLine("{IF defined(pou:AlarmManager.RaiseOrUpdateEvent)}");
                            int cntAlarmsAndEvents = 0;
                            if (_alarmGroupObject.Alarms != null)
                            {
                                cntAlarmsAndEvents = _alarmGroupObject.Alarms.Length;
                            }

                            sbCaseEntries.AppendLine(
                                string.Format(
                                    "RaiseEvent := AlarmManager.RaiseOrUpdateEvent(\r\n                                pAlarm                  := pAlarm,\r\n                                liPutIntoEventQueueAt   := event.liPutIntoEventQueueAt,\r\n                                papActiveAlarms         := ADR(genp_ArrActiveAlarms),\r\n                                iCountAlarmsAndEvents   := {0},\r\n                                itfValueProvider        := GetValueProvider(),\r\n                                iCountActiveAlarms      := iCountActiveAlarms\r\n                            );",
                                    cntAlarmsAndEvents));

                            sbCaseEntries.AppendLine("{ELSE}");
                            sbCaseEntries.AppendLine(stRaiseEventCode);
                            sbCaseEntries.AppendLine("{END_IF}");
                        }
                        else
                        {
                            sbCaseEntries.Append(stRaiseEventCode);
                        }
                    }
                }

                return sbCaseEntries.ToString();
            }
        }
        #endregion

        #region RaiseEvent2
        private string MethodRaiseEvent2Declaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tevent : {2}AlarmEvent;\r\nEND_VAR\r\nVAR_OUTPUT\r\n\titfAlarm\t: {2}IAlarm;\r\nEND_VAR\r\n\r\nVAR\r\n\tpAlarm : POINTER TO {2}Alarm;\r\n\tvalueProvider : {2}IValueProvider;\r\nEND_VAR\r\n",
                    _alarmGroupObject.MessageGuidPragma,
                    METHOD_RAISE_EVENT2,
                    "AlarmManager."
                    );

                return stInterface;
            }
        }

        /// <summary>
        /// Same CASE construction and index rule as the older RaiseEvent body. It additionally
        /// copies pAlarm^ to the itfAlarm output directly after END_CASE, before the NULL check and
        /// before the choice between RaiseOrUpdateEvent and the inline code.
        /// </summary>
        private string MethodRaiseEvent2Implementation
        {
            get
            {
                StringBuilder sbCaseEntries = new StringBuilder();

                IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                if (allAlarms != null)
                {
                    int j = -1;
                    string stEnumName = _alarmEnumGenerator.EnumName;
                    int cntAlarms = allAlarms.Length;
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        IObservationType observationType = allAlarms[i].ObservationType;
                        if (observationType != null
                            && ObservationType.Event == observationType.Type)
                        {
                            // the CASE statement
                            if (0 == sbCaseEntries.Length)
                            {
                                sbCaseEntries.AppendLine("CASE event.uiAlarmID OF");
                            }
                            // j advances only on event alarms, so it stays aligned with the event
                            // numbering used to fill gen_ArrAllEvents.
                            j++;
                            // the AlarmID
                            sbCaseEntries.AppendLine(Utils.GetErrorPositionPragma(
                                allAlarms[i],
                                AlarmProperty.ID));
                            sbCaseEntries.AppendLine(string.Format(
                                "{0}.{1} : ",
                                stEnumName,
                                _alarmEnumGenerator.GetEnumMemberName(allAlarms[i].ID)));

                            // Assign pAlarm and call RaiseEvent2
                            sbCaseEntries.AppendLine(string.Format(
                                "\tpAlarm := ADR(gen_ArrAllEvents[{0}]);",
                                j));
                        }
                    }
                    // the ELSE clause is omitted
                    // Closing the case statement
                    if (0 < sbCaseEntries.Length)
                    {
                        sbCaseEntries.AppendLine("END_CASE;");

                        // pAlarm may be inValid() == FALSE for a couple of reasons
                        // (Alarm/Event is part of a not compiled library or a cfg symbol is not recognized).
                        // Continuing with invalid pAlarm can lead to 
                        //      case 1: invalid operation error from AlarmManager behind the scene of RaiseEvent(), because
                        //              the memory location that is referenced by pAlarm may not even be written for the code
                        //              variant library at hand
                        //      case 2: out of bounds access on any array within this group (genp_ArrActiveAlarms, gen_ArrAllAlarms,
                        //              gen_ArrAllEvents, gen_ArrAllAlarmsAndEvents), due to the skipping of SetActiveAlarmCount()
                        //              which may in turn break AlarmManager behind the scene of AlarmGroup.RaiseEvent().

                        // pAlarm may be set to NULL in the event generated code due to the fact that alarms/events (obviously)
                        // cannot be addressed by their position in a list. Instead of that a map is required to abolish the need
                        // of position based alarm access.
                        // Since the depicted situations are no regular and expected behavior we better leave this response
                        // to the user/application by leaving the pAlarm reference untouched, which is already invalid in this case.
                        string stRaiseEvent2Code = string.Format(
                            "IF pAlarm <> {0}AlarmConstants.NULL THEN\r\n\tIF NOT pAlarm^.IsDeactivated() THEN\r\n\t\tgenp_ArrActiveAlarms[iCountActiveAlarms] := pAlarm;\r\n\t\tiCountActiveAlarms := iCountActiveAlarms + 1;\r\n\t\tRaiseEvent2 := TRUE;\r\n\t\tpAlarm^.SetState({0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n\t\tpAlarm^.SetTimestamp(event.liPutIntoEventQueueAt, {0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n\t\tvalueProvider := GetValueProvider();\r\n\t\tpAlarm^.RetrieveLatchVar1Value(valueProvider);\r\n\t\tpAlarm^.RetrieveLatchVar2Value(valueProvider);\r\n\tEND_IF\r\nEND_IF",
                            "AlarmManager.");

                        // return pAlarm by value
                        sbCaseEntries.AppendLine("itfAlarm := pAlarm^;");

                        // The same version split as RaiseEvent, with the result assigned to
                        // RaiseEvent2 instead.
                        if (CompilerVersions.GE_V35_5)
                        {
                            sbCaseEntries.AppendLine("{IF defined(pou:AlarmManager.RaiseOrUpdateEvent)}");
                            int cntAlarmsAndEvents = 0;
                            if (_alarmGroupObject.Alarms != null)
                            {
                                cntAlarmsAndEvents = _alarmGroupObject.Alarms.Length;
                            }

                            sbCaseEntries.AppendLine(
                                string.Format(
                                    "RaiseEvent2 := AlarmManager.RaiseOrUpdateEvent(\r\n                                pAlarm                  := pAlarm,\r\n                                liPutIntoEventQueueAt   := event.liPutIntoEventQueueAt,\r\n                                papActiveAlarms         := ADR(genp_ArrActiveAlarms),\r\n                                iCountAlarmsAndEvents   := {0},\r\n                                itfValueProvider        := GetValueProvider(),\r\n                                iCountActiveAlarms      := iCountActiveAlarms\r\n                            );",
                                    cntAlarmsAndEvents));
                            sbCaseEntries.AppendLine("{ELSE}");
                            sbCaseEntries.AppendLine(stRaiseEvent2Code);
                            sbCaseEntries.AppendLine("{END_IF}");
                        }
                        else
                        {
                            sbCaseEntries.Append(stRaiseEvent2Code);
                        }
                    }
                }

                return sbCaseEntries.ToString();
            }
        }
        #endregion

        #region GetName
        private string MethodGetNameDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : STRING", _alarmGroupObject.MessageGuidPragma, METHOD_GET_NAME);
            }
        }

        /// <summary>
        /// Returns the group's name as a string literal written in single quotes.
        /// </summary>
        private string MethodGetNameImplementation
        {
            get
            {
                return string.Format(
                    "{0}{1} := '{2}';"
                    , _alarmGroupObject.MessageGuidPragma
                    , METHOD_GET_NAME
                    , _alarmGroupObject.MetaObject.Name
                    );
            }
        }
        #endregion

        #region GetID
        private string MethodGetInternalIDDeclaration
        {
            get
            {
                return string.Format("{0}METHOD {1} : UDINT\n", _alarmGroupObject.MessageGuidPragma, METHOD_GET_INTERNAL_ID);
            }
        }

        private string MethodGetInternalIDImplementation
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                builder.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.Header));
                builder.AppendFormat("{0} := {1};", METHOD_GET_INTERNAL_ID, _alarmGroupObject.InternalID);

                return builder.ToString();
            }
        }
        #endregion

        #region GetStringID
        private string MethodGetStringIDDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD {1} : STRING\r\nVAR_INPUT\r\n\tuiID : {2}{3};\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , METHOD_GET_STRING_ID
                    , "AlarmManager."
                    , "ALARM_ID");

                return stInterface;
            }
        }

        /// <summary>
        /// Maps every alarm's enum member to its ID string, including alarms without observation
        /// type. Example: ID "Overheat" gives "EnumName.Member : GetStringID := 'Overheat';". With
        /// no alarms, the CASE is empty.
        /// </summary>
        private string MethodGetStringIDImplementation
        {
            get
            {
                StringBuilder sbCaseEntries = new StringBuilder();
                sbCaseEntries.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbCaseEntries.AppendLine("CASE uiID OF");
                IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                if (allAlarms != null)
                {
                    string stEnumName = _alarmEnumGenerator.EnumName;
                    int cntAlarms = allAlarms.Length;
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        sbCaseEntries.AppendLine(Utils.GetErrorPositionPragma(allAlarms[i], AlarmProperty.ID));
                        sbCaseEntries.AppendLine(string.Format(
                              "{0}.{1} : {2} := '{3}'; "
                            , stEnumName
                            , _alarmEnumGenerator.GetEnumMemberName(allAlarms[i].ID)
                            , METHOD_GET_STRING_ID
                            , allAlarms[i].ID
                            ));
                    }
                }
                sbCaseEntries.AppendLine("END_CASE;");

                return sbCaseEntries.ToString();
            }
        }
        #endregion

        #region GetTextID
        private string MethodGetTextIDDeclaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD {1} : STRING\r\nVAR_INPUT\r\n\tuiID : {2}{3};\r\n    iWhichMessage : INT;\r\nEND_VAR\r\n"
                    , _alarmGroupObject.MessageGuidPragma
                    , METHOD_GET_TEXT_ID
                    , "AlarmManager."
                    , "ALARM_ID");

                return stInterface;
            }
        }

        private string MethodGetTextIDImplementation
        {
            get
            {
                StringBuilder sbCaseEntries = new StringBuilder();

                sbCaseEntries.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbCaseEntries.AppendLine("CASE uiID OF");
                IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                if (allAlarms != null)
                {
                    string stEnumName = _alarmEnumGenerator.EnumName;
                    int cntAlarms = allAlarms.Length;
                    for (int i = 0; i < cntAlarms; i++)
                    {
                        // We can only query the TextID's of those alarms that implement the Alarm3 interface
                        IAlarm3 itfAlarm3 = allAlarms[i] as IAlarm3;
                        
                        // There is only one (the obligatory) message, i.e. no need for
                        // a special message treatment
                        if (itfAlarm3 != null && 1 < itfAlarm3.CountMessages)
                        {
                            // Collects branches for messages 2 to CountMessages with non-empty
                            // IDs, keyed by message number; message 1 never appears. An alarm
                            // whose collected text is empty gets no outer CASE branch at all.
                            StringBuilder sbTemp = new StringBuilder();
                            // Skip the mandatory message.
                            for (int k = 2; k <= itfAlarm3.CountMessages; ++k)
                            {
                                string stTextID = itfAlarm3.GetMessageID(k);
                                if (false == string.IsNullOrEmpty(stTextID))
                                {
                                    sbTemp.AppendFormat("{0} : GetTextID := '{1}';"
                                        , k.ToString(CultureInfo.InvariantCulture)
                                        , stTextID);
                                }
                            }
                            string stCaseCode = sbTemp.ToString();
                            
                            if (false == string.IsNullOrEmpty(stCaseCode))
                            {
                                sbCaseEntries.AppendFormat(
                                    "{0}.{1}:\r\n\t\t                                CASE iWhichMessage OF\r\n\t\t\t                                {2}\r\n\t\t                                END_CASE;"
                                    , stEnumName
                                    , _alarmEnumGenerator.GetEnumMemberName(allAlarms[i].ID)
                                    , stCaseCode);
                            }
                        }
                    }
                }
                sbCaseEntries.AppendLine("END_CASE;");
                
                return sbCaseEntries.ToString();
            }
        }
        #endregion

        #region GetStringID2
        private string MethodGetStringID2Declaration
        {
            get
            {
                string stInterface = string.Format(
                    "{0}METHOD {1} : STRING\r\nVAR_INPUT\r\n\tudiAlarmID      : UDINT;\r\n\tiWhichMessage   : INT;\r\nEND_VAR\r\nVAR_OUTPUT\r\n\tsTextID\t\t\t: STRING;\r\nEND_VAR"
                    , _alarmGroupObject.MessageGuidPragma
                    , METHOD_GET_STRING_ID2
                    );

                return stInterface;
            }
        }

        private string MethodGetStringID2Implementation
        {
            get
            {
                StringBuilder sbCaseEntries = new StringBuilder();
                sbCaseEntries.AppendLine(_alarmGroupObject.MessageGuidPragma);
                IAlarm[] allAlarms = _alarmGroupObject.Alarms;
                if (allAlarms != null)
                {
                    // 1st code section for iWhichMessage = 1 (the default): ID
                    sbCaseEntries.AppendLine("CASE udiAlarmID OF");
                    for (int i = 0; i < allAlarms.Length; ++i)
                    {
                        sbCaseEntries.AppendLine(string.Format(
                            "{0} : {1} := '{2}';"
                            , allAlarms[i].InternalID
                            , METHOD_GET_STRING_ID2
                            , allAlarms[i].ID
                            ));
                    }

                    // The second CASE begins here and selects on iWhichMessage; branch 1 maps each
                    // InternalID to the alarm's own ID.
                    sbCaseEntries.AppendLine("END_CASE;");

                    // 2nd code section for iWhichMessage = 1: ID
                    sbCaseEntries.AppendLine("CASE iWhichMessage OF");
                    // Branch 1 covers every alarm, whether or not it implements IAlarm3.
                    sbCaseEntries.AppendLine("1 : CASE udiAlarmID OF");
                    for (int i = 0; i < allAlarms.Length; ++i)
                    {
                        sbCaseEntries.AppendLine(string.Format(
                            "{0} : sTextID := '{1}';"
                            , allAlarms[i].InternalID
                            , allAlarms[i].ID
                            ));
                    }
                    sbCaseEntries.AppendLine("    END_CASE;");

                    // add TextIDs as of 2nd message
                    if (0 < allAlarms.Length)
                    {
                        // The message count is taken from the first alarm of the group.
                        IAlarm3 anAlarm = allAlarms[0] as IAlarm3;
                        // The number of message branches comes from the first alarm alone.
                        // Example: if it has 3 messages, branches 2 and 3 are generated, and every
                        // IAlarm3 alarm gets an entry in each, using GetMessageID(2) and
                        // GetMessageID(3).
                        if (anAlarm != null)
                        {
                            int countMessages = anAlarm.CountMessages;
                            if (1 < countMessages)
                            {
                                for (int j = 2; j <= countMessages; j++)
                                {
                                    sbCaseEntries.AppendLine(string.Format(
                                        "{0} : CASE udiAlarmID OF"
                                    , j));
                                    for (int i = 0; i < allAlarms.Length; ++i)
                                    {
                                        anAlarm = allAlarms[i] as IAlarm3;
                                        if (anAlarm != null)
                                        {
                                            sbCaseEntries.AppendLine(string.Format(
                                            "{0} : sTextID := '{1}';"
                                            , allAlarms[i].InternalID
                                            // get message ID for message j 
                                            , anAlarm.GetMessageID(j)));
                                        }
                                    }
                                    sbCaseEntries.AppendLine("    END_CASE;");
                                }
                            }
                        }
                    }

                    sbCaseEntries.AppendLine("END_CASE;");
                }

                return sbCaseEntries.ToString();
            }
        }
        #endregion
        #endregion
        #endregion 

        #region Private methods

        private string GetAlarmClassAssignment(IAlarm alarm, string stArrayToInitialize, int i, out AlarmClassObject alarmClass)
        {
            // Cleared first so that the out parameter is null on both failure paths; the caller
            // relies on this for the event acknowledge check.
            alarmClass = null;

            StringBuilder sb = new StringBuilder();
            string stAlarmClassAssignment;
            try
            {
                alarmClass = alarm.GetAlarmClass(_alarmGroupObject.MetaObject.ProjectHandle) as AlarmClassObject;

                if (null == alarmClass)
                {
                    sb.Append(_alarmGroupObject.MessageGuidPragma);
                    sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.AlarmClass));
                    sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoAlarmClassSelected_Error));
                }
            }
            catch (AlarmClassNotFoundException)
            {
                sb.Append(_alarmGroupObject.MessageGuidPragma);
                sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.AlarmClass));
                sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.AlarmClassNotFound_Error));
            }

            if (alarmClass != null)
            {
                sb.AppendLine("{implicit on}");

                sb.AppendFormat(
                    "{0}[{1}].SetAlarmClass({2}.g_Inst.{3});",
                    stArrayToInitialize,
                    i,
                    AlarmConfigurationSTCodeGenerator.AlarmConfigurationGvlName,
                    AlarmConfigurationSTCodeGenerator.GetAlarmClassInstanceName(alarmClass));

                sb.AppendLine("{implicit off}");
            }

            stAlarmClassAssignment = sb.ToString();
            return stAlarmClassAssignment;
        }

        private string GetMinPendingTimeAssignment(IAlarm alarm, int i)
        {
            StringBuilder sb = new StringBuilder();
            string stMinPendingTime;
            string stMinPendingTimeConfig = alarm.MinPendingTime;
            if (false == string.IsNullOrEmpty(stMinPendingTimeConfig))
            {
                try
                {
                    ILanguageModelManager mgr = (ILanguageModelManager)APEnvironment.LanguageModelMgr;
                    var converter = mgr.GetConverterFromIEC();
                    
                    // discard result
                    converter.GetDuration(stMinPendingTimeConfig);
                    
                    sb.AppendFormat(
                        "{0}[{1}].SetMinPendingTime({2});",
                        ((alarm.ObservationType != null) && (ObservationType.Event == alarm.ObservationType.Type)) ? "gen_ArrAllEvents" : "gen_ArrAllAlarms",
                        i,
                        stMinPendingTimeConfig);
                }
                catch (FormatException fex)
                {
                    sb.Append(_alarmGroupObject.MessageGuidPragma);
                    sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.MinPendingTime));
                    sb.AppendLine(Utils.GetPrecompileErrorPragma(fex.Message.Replace("'", string.Empty)));
                }
            }

            stMinPendingTime = sb.ToString();

            return stMinPendingTime;
        }

        /// <summary>
        /// Example: alarm 0, latch variable 2 gives "m_LatchVariable0_2 : &lt;bundle type&gt;;";
        /// consecutive entries are appended with no separator.
        /// </summary>
        private void SingleLatchVarDeclaration(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            sb.AppendFormat(
                "m_LatchVariable{0}_{1} : {2};"
                , iAlarmIndex
                , iLatchVarIndex
                , _libraryIdentifiers.ValueTypeBundle
                );
        }

        /// <summary>
        /// Example: alarm 0, latch variable 2 gives "m_apLatchVariables0[2] :=
        /// ADR(m_LatchVariable0_2);", matching the name from SingleLatchVarDeclaration.
        /// </summary>
        private void SingleLatchVarImplementation(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            sb.AppendFormat(
                "m_apLatchVariables{0}[{1}] := ADR(m_LatchVariable{0}_{1});"
                , iAlarmIndex
                , iLatchVarIndex
                );
        }

        /// <summary>
        /// The array spans 1 to the highest used latch index, so slots of empty variables in
        /// between stay unassigned. Example: variables 1 and 3 set give ARRAY [1..3] with only [1]
        /// and [3] assigned.
        /// </summary>
        private void LatchVarArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat(
                "m_apLatchVariables{0} : ARRAY [1..{1}] OF POINTER TO {2};"
                , iAlarmIndex
                , iMaxArrayIndex
                , _libraryIdentifiers.ValueTypeBundle
                );
        }

        /// <summary>
        /// Dereferences gen_ArrAllAlarmsAndEvents[iAlarmIndex], so that entry must already hold the
        /// alarm's address. GetAlarms assigns it earlier in the same per-alarm text.
        /// </summary>
        private void LatchVarArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat(
                "\r\n\t            gen_ArrAllAlarmsAndEvents[{0}]^.m_paLatchVariables := ADR(m_apLatchVariables{0});\r\n\t            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountLatchVariables := {1};"
                , iAlarmIndex
                , iMaxArrayIndex
                );
        }

        /// <summary>
        /// Alarms without IAlarm3 use LatchVariable1 and LatchVariable2, and the maximum is the
        /// higher non-empty one. IAlarm3 alarms are walked from CountLatchVariables down to 1, so
        /// entries appear in descending order and the first hit sets the maximum. The array
        /// delegate runs only when some variable was found.
        /// </summary>
        private void ProcessLatchVariables(
            IAlarm alarm
            , int iAlarmIndex
            , StringBuilder sb
            , SingleLatchVarDelegate singleLatchVarDelegate
            , LatchVarArrayDelegate latchVarArrayDelegate)
        {
            int iMaxArrayIndex = 0;
            IAlarm3 latchedAlarm = alarm as IAlarm3;
            if (null == latchedAlarm)
            {
                if (false == string.IsNullOrEmpty(alarm.LatchVariable1))
                {
                    iMaxArrayIndex = 1;
                    singleLatchVarDelegate(iAlarmIndex, iMaxArrayIndex, sb);
                }

                if (false == string.IsNullOrEmpty(alarm.LatchVariable2))
                {
                    iMaxArrayIndex = 2;
                    singleLatchVarDelegate(iAlarmIndex, iMaxArrayIndex, sb);
                }
            }
            else
            {
                // Example: count 4 with variables 2 and 4 set calls the single delegate for 4,
                // then 2, and the array delegate with 4.
                int cntLatchVariables = latchedAlarm.CountLatchVariables;
                bool iMaxIndexAssigned = false;
                // Iterate in reverse order s.t. iMaxArrayIndex is the highest index
                // with a non-empty variable string
                for (int i = cntLatchVariables; 1 <= i; --i)
                {
                    if (false == string.IsNullOrEmpty(latchedAlarm.GetLatchVariable(i)))
                    {
                        singleLatchVarDelegate(iAlarmIndex, i, sb);
                        if (false == iMaxIndexAssigned)
                        {
                            iMaxIndexAssigned = true;
                            iMaxArrayIndex = i;
                        }
                    }
                }
            }

            if (0 < iMaxArrayIndex)
            {
                latchVarArrayDelegate(iAlarmIndex, iMaxArrayIndex, sb);
            }
        }

        private void SingleMessageDeclaration(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            // Example: alarm 1, message 1 gives "m_PlaceholderInfo1_1 : <placeholder type>;".
            sb.AppendFormat(
                 "m_PlaceholderInfo{0}_{1} : {2};"
                , iAlarmIndex
                , iMessageIndex
                , _libraryIdentifiers.PlaceholderInfo
                );
        }
    
        private void SingleMessageImplementation(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            // Example: alarm 1, message 3 gives "m_apPlaceholderInfos1[3] :=
            // ADR(m_PlaceholderInfo1_3);".
            sb.AppendFormat(
                "m_apPlaceholderInfos{0}[{1}] := ADR(m_PlaceholderInfo{0}_{1});"
                , iAlarmIndex
                , iMessageIndex
                );
        }

        private void MessageArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            // Declared with bounds 1 to the highest message index present, which is at least 1
            // because message 1 is always emitted.
            sb.AppendFormat(
                "m_apPlaceholderInfos{0} : ARRAY [1..{1}] OF POINTER TO {2};"
                , iAlarmIndex
                , iMaxArrayIndex
                , _libraryIdentifiers.PlaceholderInfo
                );
        }

        private void MessageArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            // Like the latch-variable case, this depends on gen_ArrAllAlarmsAndEvents[iAlarmIndex]
            // having been assigned earlier in the same initialization text.
            sb.AppendFormat(
                "\r\n\t            gen_ArrAllAlarmsAndEvents[{0}]^.m_paPlaceholderInfo := ADR(m_apPlaceholderInfos{0});\r\n\t            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountMessages := {1};"
                , iAlarmIndex
                , iMaxArrayIndex
                );
        }

        /// <summary>
        /// Unlike ProcessLatchVariables, both delegates always run, because message 1 is mandatory.
        /// For IAlarm3 alarms, optional messages with non-empty IDs are added from the highest
        /// index down to 2.
        /// </summary>
        private void ProcessMessages(
            IAlarm alarm
            , int iAlarmIndex
            , StringBuilder sb
            , SingleMessageDelegate singleMessageDelegate
            , MessageArrayDelegate messageArrayDelegate)
        {
            // one message is mandatory
            int iMaxArrayIndex = 1;
            // Message 1 is emitted unconditionally, so every alarm, even one without IAlarm3, gets
            // a placeholder for it and an array of at least [1..1].
            singleMessageDelegate(iAlarmIndex, iMaxArrayIndex, sb);
            IAlarm3 anAlarm = alarm as IAlarm3;
            
            if (null != anAlarm)
            {
                // only load up optional messages if present at all
                int countMessages = anAlarm.CountMessages;
                // Example: CountMessages 4 with IDs for messages 2 and 4 calls the single delegate
                // for 1, then 4, then 2, and the array delegate with 4; with no optional IDs, the
                // maximum stays 1.
                bool iMaxIndexAssigned = false;

                // Iterate over optional messages in reverse order s.t. iMaxArrayIndex is the 
                // highest index with a non-empty message string
                for (int i = countMessages; 2 <= i; --i)
                {
                    if (false == string.IsNullOrEmpty(anAlarm.GetMessageID(i)))
                    {
                        singleMessageDelegate(iAlarmIndex, i, sb);
                        if (false == iMaxIndexAssigned)
                        {
                            iMaxIndexAssigned = true;
                            iMaxArrayIndex = i;
                        }
                    }
                }
            }

            messageArrayDelegate(iAlarmIndex, iMaxArrayIndex, sb);
        }

        #endregion
    }
}
