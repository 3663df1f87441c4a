/*
 * Generates the language model for an alarm configuration as XML text. That text holds a
 * structured text function block with its init, exit, storage and variable-registration methods,
 * the alarm group and alarm class enums, and a global variable list declaring one instance of the
 * block. The constructor gathers the groups, the single storage and remote alarms objects and all
 * alarm classes below the configuration, and counts archiving alarms and latch variables. The
 * declaration and implementation properties turn this state into structured text, and
 * GenerateLanguageModel wraps each piece in XML elements. Array sizes and indexes written in the
 * declaration must match those assigned in FB_Init; the cached, name-sorted list of used alarm
 * classes keeps them in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using Utils = PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Umsetzung der ST-Sprachreferenzen, der OIDs und der Parameterstrukturen
    /// für den <see cref="AlarmConfigurationObject"/>.
    /// </summary>
    internal sealed class AlarmConfigurationSTCodeGenerator : AbstractDataSourceLanguageModelProvider
    {
        #region members

        /// <summary>
        /// Prefix of the per-group pointer arrays that FbDeclaration declares and FB_Init fills. A
        /// group named Motor yields gen_ArrMotor. The constant is internal, so code outside this
        /// class can build the same name.
        /// </summary>
        internal const string GENERATED_ALARMGROUP_ARRAY_PREFIX = "gen_Arr";

        /// <summary>
        /// Name of the storage function block instance. It is declared only when _storageObject is
        /// set, and FB_Init and GetStorage refer to it only under that same condition.
        /// </summary>
        private const string GENERATED_ALARM_STORAGE_INSTANCE = "gen_Storage";

        /// <summary>
        /// These names serve as the generated method names. In GetStorage and HasStorage they are
        /// also the return variable that the ST body assigns to.
        /// </summary>
        private const string METHOD_FB_INIT = "FB_Init";
        private const string METHOD_FB_REINIT = "FB_Reinit";
        private const string METHOD_FB_EXIT = "FB_Exit";
        private const string METHOD_GET_STORAGE = "GetStorage";
        private const string METHOD_HAS_STORAGE = "HasStorage";
        private const string METHOD_REGISTER_VARIABLES = "RegisterVariables";

        /// <summary>
        /// Read once from the executing assembly's plug-in attribute. It is the namespace part of
        /// the name-based GUID built for the RegisterVariables method.
        /// </summary>
        private static readonly Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly(Assembly.GetExecutingAssembly()).Guid;

        private AlarmConfigurationObject _alarmConfigurationObject;
        /// <summary>
        /// All alarm groups found below the configuration, in the order the object manager returns
        /// them. It is never null after construction but can be empty.
        /// </summary>
        private AlarmGroupObject[] _alarmGroups;
        /// <summary>
        /// Lazily filled cache of DetermineUsedAlarmClasses. It is null until the first call, after
        /// which every caller sees the same sorted order.
        /// </summary>
        private AlarmClassObject[] _usedAlarmClasses;
        private DatabaseFileAlarmStorageObject _storageObject;
        /// <summary>
        /// Follows the same rule: set only when exactly one remote alarms object exists below the
        /// configuration.
        /// </summary>
        private RemoteAlarmsObject _remoteAlarmsObject;
        /// <summary>
        /// Number of alarms whose class archives and whose group has a storage. It sizes
        /// m_AlarmStorageQueue and stays 0 unless the GE_V35_8 flag is set.
        /// </summary>
        private int _iCountAlarmsWithStorage;
        /// <summary>
        /// Largest latch variable count over the alarms of groups with a storage. It sizes the
        /// inner latch array of each queue row.
        /// </summary>
        private int _iMaxCountLatchVariables;

        private AlarmGroupEnumGenerator _alarmGroupEnumGenerator;
        private AlarmGroupInternalEnumGenerator _alarmGroupInternalEnumGenerator;
        private AlarmClassInternalEnumGenerator _alarmClassInternalEnumGenerator;

        /// <summary>
        /// Supplies the namespace-prefixed names used in the storage queue and latch declarations
        /// and in the library globals access.
        /// </summary>
        private LibraryIdentifiers.NamespacePrefixedLibraryIdentifiers _libraryIdentifiers;

        /// <summary>
        /// Flag, ob nur die Enums und nicht der ganze Code generiert werden soll.
        /// </summary>
        private bool _bGenerateOnlyEnumsInPrecompileContext;

        #endregion

        #region constructors / destructors

        /// <summary>
        /// Gathers in one pass everything the generating properties need. Groups must be loaded
        /// before the archiving count and before the enum generators are built, because both read
        /// _alarmGroups.
        /// </summary>
        internal AlarmConfigurationSTCodeGenerator(AlarmConfigurationObject alarmConfigurationObject, bool bGenerateOnlyEnumsInPrecompileContext)
            : base(alarmConfigurationObject)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _libraryIdentifiers = new LibraryIdentifiers.NamespacePrefixedLibraryIdentifiers();
            _bGenerateOnlyEnumsInPrecompileContext = bGenerateOnlyEnumsInPrecompileContext;

            int iProjectHandle = _alarmConfigurationObject.MetaObject.ProjectHandle;
            Guid parent = alarmConfigurationObject.MetaObject.ObjectGuid;

            List<IObject> list;
            int i;

            // Only objects below this configuration's GUID are returned. Each entry is cast to the
            // concrete AlarmGroupObject class.
            list = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parent);

            if (list.Count == 0)
            {
                // An empty array rather than null lets every later loop over _alarmGroups run
                // without a null check.
                _alarmGroups = new AlarmGroupObject[0];
            }
            else
            {
                _alarmGroups = new AlarmGroupObject[list.Count];
                for (i = 0; i < list.Count; i++)
                {
                    _alarmGroups[i] = ((AlarmGroupObject)list[i]);
                }
            }

            list = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IDatabaseFileAlarmStorageObject), parent);

            // With zero or several storage objects the field remains null. FbDeclaration, FB_Init
            // and GetStorage then treat the configuration as having no storage.
            if (list.Count == 1)
            {
                _storageObject = list[0] as DatabaseFileAlarmStorageObject;
            }

            list = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IRemoteAlarmsObject), parent);

            if (list.Count == 1)
            {
                _remoteAlarmsObject = list[0] as RemoteAlarmsObject;
            }

            // AlarmClasses ermitteln
            IAlarmClassObject[] alarmClasses = null;
            // This is the full list of alarm classes below the configuration, used or not. Only
            // the internal class enum receives it; the function block uses the smaller set from
            // DetermineUsedAlarmClasses.
            list = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmClassObject), parent);

            if (list.Count == 0)
            {
                alarmClasses = new AlarmClassObject[0];
            }
            else
            {
                alarmClasses = new AlarmClassObject[list.Count];
                for (i = 0; i < list.Count; i++)
                {
                    alarmClasses[i] = ((AlarmClassObject)list[i]);
                }
            }

            // Counting runs only under this flag. For other targets both counts stay 0, so no
            // queue or latch code is emitted.
            if(CompilerVersions.GE_V35_8)
            {
                //Anzahl der Alarme mit history ermitteln.
                _iCountAlarmsWithStorage = 0;
                _iMaxCountLatchVariables = 0;
                for (int iGroup = 0; iGroup < _alarmGroups.Length; iGroup++)
                {
                    AlarmGroupObject group = _alarmGroups[iGroup];
                    IAlarmStorageObject storage = null;
                    // A group whose storage cannot be found is skipped silently here; FB_Init
                    // reports it as a compile error.
                    try
                    {
                        storage = group.GetAlarmStorage(iProjectHandle);
                    }
                    catch (AlarmStorageNotFoundException)
                    {}

                    if (null != storage)
                    {
                        IAlarm[] alarms = group.Alarms;

                        if (alarms != null)
                        {
                            for (int ii = 0; ii < alarms.Length; ii++)
                            {
                                try
                                {
                                    // An alarm counts toward the queue only if its class archives.
                                    // Every alarm of a storage group whose class lookup does not
                                    // throw feeds the latch maximum. Example: three alarms, two
                                    // archiving, with latch counts 2, 2 and 4 give a count of 2
                                    // and a maximum of 4.
                                    IAlarmClassObject alarmClass = alarms[ii].GetAlarmClass(iProjectHandle);
                                    if (null != alarmClass && alarmClass.Archiving)
                                    {
                                        _iCountAlarmsWithStorage++;
                                    }

                                    // Alarms that do not implement IAlarm3 are taken to have 2
                                    // latch variables.
                                    int iCountLatch = 2;
                                    IAlarm3 newAlarm = alarms[ii] as IAlarm3;
                                    if (null != newAlarm)
                                    {
                                        iCountLatch = newAlarm.CountLatchVariables;
                                    }
                                    _iMaxCountLatchVariables = Math.Max(_iMaxCountLatchVariables, iCountLatch);
                                }
                                catch (AlarmClassNotFoundException)
                                {}
                            }
                        }
                    }
                }
            }

            // FB_Init uses this generator's member names as gen_Arr indexes, so it is built from
            // the same group array.
            _alarmGroupEnumGenerator = new AlarmGroupEnumGenerator(alarmConfigurationObject, _alarmGroups);
            _alarmGroupInternalEnumGenerator = new AlarmGroupInternalEnumGenerator(alarmConfigurationObject, _alarmGroups);
            // Receives the full class list gathered above, not the used subset.
            _alarmClassInternalEnumGenerator = new AlarmClassInternalEnumGenerator(alarmConfigurationObject, alarmClasses);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Yields __Alm__AlarmConfiguration, because the format places the prefix "__Alm_" before
        /// "_AlarmConfiguration". The GVL declares its global instance with this type name.
        /// </summary>
        internal string AlarmConfigurationFbName
        {
            get
            {
                return string.Format("{0}_AlarmConfiguration", "__Alm_");
            }
        }

        /// <summary>
        /// Builds the declaration of the configuration block. It declares the group instances and
        /// their pointer arrays, the used alarm class instances and their array, and the optional
        /// storage instance. When archiving alarms were counted, it also declares the storage queue
        /// and latch arrays.
        /// </summary>
        private string FbDeclaration
        {
            get
            {
                StringBuilder sbDecls = new StringBuilder();

                sbDecls.AppendLine("{implicit on}");
                string strAlarmGroupDecls = null;
                string strAlarmClassDecls = string.Empty;
                string strAlarmGroupArrayDecls = null;

                #region Generiere gen_Arr-Deklarationen

                // Each group gets one instance line and one pointer array sized to its alarm
                // count. A group with 5 alarms gets ARRAY [0..4]; one with no alarms or null
                // alarms gets ARRAY [0..0].
                for (int i = 0; i < _alarmGroups.Length; i++)
                {
                    if (0 < i)
                    {
                        sbDecls.AppendLine();
                    }

                    string strAlarmGroupFBName = AlarmGroupSTCodeGenerator.GetAlarmGroupFbName(_alarmGroups[i].MetaObject.Name);
                    string strAlarmGroupInstanceName = AlarmGroupSTCodeGenerator.GetAlarmGroupFbInstanceName(_alarmGroups[i].MetaObject.Name);
                    sbDecls.AppendFormat("\t{0} : {1};", strAlarmGroupInstanceName, strAlarmGroupFBName);
                    sbDecls.AppendLine();
                    int iArrayMaxIndex = 0;
                    if (_alarmGroups[i].Alarms != null)
                    {
                        iArrayMaxIndex = Math.Max(0, _alarmGroups[i].Alarms.Length - 1);
                    }
                    // Each slot is a pointer to AlarmManager.Alarm, which FB_Init sets to the
                    // address of an alarm held by the group instance.
                    sbDecls.AppendFormat("\t{0}{1} : ARRAY [0..{2}] OF POINTER TO AlarmManager.Alarm;", GENERATED_ALARMGROUP_ARRAY_PREFIX, _alarmGroups[i].MetaObject.Name, iArrayMaxIndex);
                }

                // Ends the group section with the data server ignore attribute. Outside the flag
                // range checked by CompatibilityAttributeDataserverIgnore, that attribute is empty
                // text.
                sbDecls.AppendLine(this.CompatibilityAttributeDataserverIgnore);

                #endregion

                #region Generiere gen_AlarmClasses_Arr-Deklarationen und gen_AlarmClasses-Instanzen

                strAlarmGroupDecls = sbDecls.ToString();
                string strAlarmInstanceDecl = string.Empty;
                string strAlarmClassesArrayDecl = string.Empty;
                // Both this property and FB_Init call DetermineUsedAlarmClasses, and its cache
                // keeps the class order identical. The index iClass here is therefore the slot
                // that FB_Init writes.
                AlarmClassObject[] alarmClasses = this.DetermineUsedAlarmClasses(_alarmConfigurationObject.MetaObject.ProjectHandle);

                if (alarmClasses != null)
                {
                    string declIAlarmClassArray = "\t{0} : ARRAY [0..{1}] OF POINTER TO {2}AlarmClass;";
                    // The element type must agree with FB_Init: before this flag the slots are
                    // pointers filled with ADR, and from it on they are interface references
                    // assigned directly.
                    if (CompilerVersions.GE_V35_10)
                    {
                        declIAlarmClassArray = "\t{0} : ARRAY [0..{1}] OF {2}IAlarmClass;";
                    }

                    // One slot per used class; when no class is used, a single unused slot keeps
                    // the bound at 0 in this declaration.
                    strAlarmClassesArrayDecl = string.Format(declIAlarmClassArray, "__genArrAlarmClasses", Math.Max(0, alarmClasses.Length - 1), "AlarmManager.");

                    sbDecls = new StringBuilder();
                    for (int iClass = 0; iClass < alarmClasses.Length; iClass++)
                    {
                        AlarmClassSTCodeGenerator cg = new AlarmClassSTCodeGenerator(alarmClasses[iClass]);

                        if (0 < iClass)
                        {
                            sbDecls.AppendLine();
                        }

                        // Each used class gets an instance named by GetAlarmClassInstanceName and
                        // typed with the block name from its class generator.
                        sbDecls.AppendFormat("\t{0} : {1};", AlarmConfigurationSTCodeGenerator.GetAlarmClassInstanceName(alarmClasses[iClass]), cg.AlarmClassFbName);
                    }

                    strAlarmClassDecls = sbDecls.ToString();
                }

                #endregion
                sbDecls.AppendLine("{implicit off}");

                string instanceOfDBStorage = string.Empty;

                if (null != _storageObject)
                {
                    // The storage instance is typed by the storage object's generated block name
                    // and preceded by the ignore attribute.
                    instanceOfDBStorage = string.Format("{0} : {1};", GENERATED_ALARM_STORAGE_INSTANCE, DatabaseFileAlarmStorageSTCodeGenerator.GetDatabaseFileAlarmStorageFbName(_storageObject.MetaObject.Name));

                    instanceOfDBStorage = string.Format("{0}{1}", CompatibilityAttributeDataserverIgnore, instanceOfDBStorage);
                }

                string strAlarmStorageRow = string.Empty;
                string strLatchVars = string.Empty;

                // The queue has one row per archiving alarm. With 3 such alarms it is declared
                // ARRAY[0..2], and FB_Init passes its address and a size of 3 to the library
                // globals.
                if (CompilerVersions.GE_V35_8 && 0 < _iCountAlarmsWithStorage)
                {
                    string compatibilityAttributeDataserverIgnore = string.Empty;

                    // From GE_V35_17 on the attribute is omitted, the same cut-off the other
                    // compatibility attributes use.
                    if(!CompilerVersions.GE_V35_17)
                    {
                        compatibilityAttributeDataserverIgnore = string.Format("{{attribute '{0}'}}", "DataSourceIgnore");
                    }

                    strAlarmStorageRow = string.Format(@"
	                        {0}
	                        m_AlarmStorageQueue	: ARRAY[0..{1}] OF {2};
                        ", compatibilityAttributeDataserverIgnore, _iCountAlarmsWithStorage - 1, _libraryIdentifiers.AlarmStorageRow);

                    // Each queue row gets its own inner latch array. With a count of 3 and a
                    // maximum of 4 this gives ARRAY [0..2] OF ARRAY [1..4].
                    if (0 < _iMaxCountLatchVariables)
                    {
                        
                        strLatchVars = string.Format(@"
	                            {0}
	                            m_aLatchVariables : ARRAY [0..{1}] OF ARRAY [1..{2}] OF {3};
                            ", compatibilityAttributeDataserverIgnore, _iCountAlarmsWithStorage - 1, _iMaxCountLatchVariables, _libraryIdentifiers.LatchVariable);
                    }
                }

                // gen_Arr must contain one entry per group, indexed by the group enum in FB_Init;
                // with no groups a single unused slot keeps its bound at 0. m_bExistsAlarmStorage is
                // given by the C# bool, which formats as True or False.
                return string.Format(@"{{implicit on}}
{0}
{1}FUNCTION_BLOCK {2} EXTENDS {3}StandardAlarmConfiguration IMPLEMENTS {3}IAlarmConfiguration
{{implicit off}}
VAR_INPUT
{4}
	m_bExistsAlarmStorage : BOOL := {9};
END_VAR
VAR
{5}
gen_Arr : ARRAY[0..{6}] OF {3}IAlarmGroup;
{7}
{8}
{10}
{11}
END_VAR
", this.CompatibilityAttributeDataserverLanguageModelProvider, _alarmConfigurationObject.MessageGuidPragma, this.AlarmConfigurationFbName, "AlarmManager.",
strAlarmClassDecls, strAlarmGroupDecls, Math.Max(0, _alarmGroups.Length - 1), strAlarmClassesArrayDecl, instanceOfDBStorage, _storageObject != null, strAlarmStorageRow, strLatchVars);
            }
        }

        private string FbImplementation
        {
            get
            {
                string strFb = string.Format("{0};\n", _alarmConfigurationObject.MessageGuidPragma);

                return strFb;
            }
        }

        /// <summary>
        /// The loop counter i is declared under the same flag that allows FB_Init to emit its latch
        /// initialization loop.
        /// </summary>
        private string MethodFbInitDeclaration
        {
            get
            {
                string declVariables = string.Empty;
                if (CompilerVersions.GE_V35_8)
                {
                    declVariables = @"VAR i : INT; END_VAR";
                }

                // Declares the two standard inputs. FB_Reinit calls this method with both set to
                // FALSE.
                return string.Format(@"{0}METHOD {1} : BOOL
VAR_INPUT
	bInitRetains : BOOL;
	bInCopyCode : BOOL;
END_VAR
{2}", _alarmConfigurationObject.MessageGuidPragma, METHOD_FB_INIT,declVariables);
            }
        }

        /// <summary>
        /// Builds FB_Init, which wires the instances declared in FbDeclaration together at runtime.
        /// It puts the group instances into gen_Arr and gives each group its storage. It fills each
        /// group's pointer array and the class array, then registers the configuration with the
        /// handler and sets up the storage queue.
        /// </summary>
        private string MethodFbInitImplementation
        {
            get
            {
                StringBuilder sbImplementation = new StringBuilder();
                string strUniqueAGInstanceName = null;
                string strAlarmGroupEnumName = this._alarmGroupEnumGenerator.EnumName;

                for (int iGroup = 0; iGroup < _alarmGroups.Length; iGroup++)
                {
                    if (0 < iGroup)
                    {
                        sbImplementation.AppendLine();
                    }

                    strUniqueAGInstanceName = AlarmGroupSTCodeGenerator.GetAlarmGroupFbInstanceName(_alarmGroups[iGroup].MetaObject.Name);
                    // The index is the group's enum member, not the loop index, so the slot order
                    // in gen_Arr follows the enum.
                    sbImplementation.AppendFormat("\tgen_Arr[{0}.{1}] := {2};", strAlarmGroupEnumName, _alarmGroupEnumGenerator.GetEnumMemberName(_alarmGroups[iGroup]), strUniqueAGInstanceName);

                    if (CompilerVersions.GE_V35_9_50)
                    {
                        sbImplementation.AppendFormat(@"  {{IF defined(variable:_ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_9_50_)}}
	                                            {0}.SetID({1}.{2});
                                            {{END_IF}}
                                        ", strUniqueAGInstanceName, strAlarmGroupEnumName, _alarmGroupEnumGenerator.GetEnumMemberName(_alarmGroups[iGroup]));
                    }

                    bool bErrorAlreadyAdded = false;
                    IAlarmStorageObject storage = null;

                    try
                    {
                        storage = _alarmGroups[iGroup].GetAlarmStorage(_alarmGroups[iGroup].MetaObject.ProjectHandle);
                    }
                    catch (AlarmStorageNotFoundException)
                    {
                        // Fehlermeldung über fehlenden Alarm-Speicher ausgegeben
                        bErrorAlreadyAdded = true;
                        sbImplementation.Append(_alarmGroups[iGroup].MessageGuidPragma);
                        sbImplementation.AppendLine(Utils.GetErrorPositionPragma(LmObjectTypeId.AlarmGroup));
                        sbImplementation.AppendLine(Utils.GetCompileErrorPragma(Strings.AlarmStorageObjectNotFound_Error));
                    }

                    // A group without storage is an error only if one of its alarms archives. The
                    // loop stops at the first such alarm, so strFirstLoggingAlarm then holds that
                    // alarm's ID for the message.
                    if (null == storage)
                    {
                        if (!bErrorAlreadyAdded)
                        {
                            int iProjectHandle = _alarmGroups[iGroup].MetaObject.ProjectHandle;
                            IAlarm[] alarms = _alarmGroups[iGroup].Alarms;
                            bool bHasArchivingAlarmClasses = false;
                            string strFirstLoggingAlarm = null;

                            if (alarms != null)
                            {
                                for (int iAlarm = 0; iAlarm < alarms.Length && !bHasArchivingAlarmClasses; iAlarm++)
                                {
                                    try
                                    {
                                        IAlarmClassObject alarmClass = alarms[iAlarm].GetAlarmClass(iProjectHandle);
                                        bHasArchivingAlarmClasses = null != alarmClass && alarmClass.Archiving;
                                        strFirstLoggingAlarm = alarms[iAlarm].ID;
                                    }
                                    catch (AlarmClassNotFoundException)
                                    {}
                                }
                            }

                            if (bHasArchivingAlarmClasses)
                            {
                                // Fehlermeldung über fehlenden Alarm-Speicher
                                sbImplementation.Append(_alarmGroups[iGroup].MessageGuidPragma);
                                sbImplementation.AppendLine(Utils.GetErrorPositionPragma(LmObjectTypeId.AlarmGroup));
                                sbImplementation.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.NoAlarmStorageConfigured_Error, _alarmGroups[iGroup].MetaObject.Name, strFirstLoggingAlarm)));
                            }
                        }
                    }
                    else if (null == _storageObject)
                    {
                        // Fehlermeldung 
                        sbImplementation.Append(_alarmGroups[iGroup].MessageGuidPragma);
                        // Reached when the group has a storage but the configuration has no single
                        // storage object, so gen_Storage was never declared and an error is
                        // emitted instead of the assignment.
                        sbImplementation.AppendLine(Utils.GetErrorPositionPragma(LmObjectTypeId.AlarmGroup));
                        sbImplementation.AppendLine(Utils.GetCompileErrorPragma(Strings.AlarmStorageObjectNotFound_Error));
                    }
                    else
                    {   
                        //Zuweisung des Alarmspeichers.
                        sbImplementation.AppendFormat("\t{0}.m_itfAlarmStorage := {1};", strUniqueAGInstanceName, AlarmConfigurationSTCodeGenerator.GENERATED_ALARM_STORAGE_INSTANCE);
                    }
                }

                #region #2 Alarm-Array der AlarmGroups vorbelegen

                // The group wiring text is captured here; the alarm and class assignments that
                // follow go into a separate builder.
                string strAlarmGroupImpl = sbImplementation.ToString();

                StringBuilder sbAlarmAssignments = new StringBuilder();

                for (int iGroup = 0; iGroup < _alarmGroups.Length; iGroup++)
                {
                    // Events and other alarms are counted separately per group, because the group
                    // instance keeps them in two arrays. For types Event, Limit, Event: slot 0
                    // gets ADR(gen_ArrAllEvents[0]), slot 1 gets ADR(gen_ArrAllAlarms[0]), and
                    // slot 2 gets ADR(gen_ArrAllEvents[1]).
                    int iReturnedAlarmIndex = -1;
                    int iReturnedEventIndex = -1;

                    if (_alarmGroups[iGroup].Alarms != null)
                    {
                        IAlarm[] alarms = _alarmGroups[iGroup].Alarms;
                        strUniqueAGInstanceName = AlarmGroupSTCodeGenerator.GetAlarmGroupFbInstanceName(_alarmGroups[iGroup].MetaObject.Name);

                        for (int iAlarm = 0; iAlarm < alarms.Length; iAlarm++)
                        {
                            IObservationType type = alarms[iAlarm].ObservationType;
                            int iAlarmIndex = 0;
                            string strMethodOutputArrayName = string.Empty;

                            // An alarm without an observation type receives no assignment. Its
                            // position iAlarm still counts, so later alarms keep their own slot
                            // numbers.
                            if (null != type)
                            {
                                if (ObservationType.meEvent == type.Type)
                                {
                                    iReturnedEventIndex++;
                                    iAlarmIndex = iReturnedEventIndex;
                                    strMethodOutputArrayName = "gen_ArrAllEvents";
                                }
                                else
                                {
                                    iReturnedAlarmIndex++;
                                    iAlarmIndex = iReturnedAlarmIndex;
                                    strMethodOutputArrayName = "gen_ArrAllAlarms";
                                }
                                sbAlarmAssignments.AppendFormat("\t{0}{1}[{2}] := ADR({3}.{4}[{5}]);", AlarmConfigurationSTCodeGenerator.GENERATED_ALARMGROUP_ARRAY_PREFIX, _alarmGroups[iGroup].MetaObject.Name, iAlarm, strUniqueAGInstanceName, strMethodOutputArrayName, iAlarmIndex);
                                sbAlarmAssignments.AppendLine();

                            }

                        }
                    }
                }

                #endregion

                #region #3 IAlarmClass-Array der AlarmClasses vorbelegen

                // Returns the same cached array as in FbDeclaration, so iClass matches the
                // declared slots.
                AlarmClassObject[] alarmClasses = this.DetermineUsedAlarmClasses(_alarmConfigurationObject.MetaObject.ProjectHandle);

                if (alarmClasses != null)
                {
                    sbAlarmAssignments.AppendLine("{implicit on}");
                    for (int iClass = 0; iClass < alarmClasses.Length; iClass++)
                    {
                        if (0 < iClass)
                        {
                            sbAlarmAssignments.AppendLine();
                        }

                        // Uses the ADR form for pointer slots. From GE_V35_10 each slot is an
                        // IAlarmClass and takes the instance itself.
                        string declVariables = "\t__genArrAlarmClasses[{0}] := ADR({1});";
                        
                        if (CompilerVersions.GE_V35_10)
                        {
                            declVariables = "\t__genArrAlarmClasses[{0}] :={1};";
                        }

                        sbAlarmAssignments.AppendFormat(declVariables, iClass, AlarmConfigurationSTCodeGenerator.GetAlarmClassInstanceName(alarmClasses[iClass]));
                    }

                    // Hands the array address and its length to the base block. With no used
                    // classes the count is 0, while the declaration still has one slot.
                    sbAlarmAssignments.AppendLine("\tm_paitfAlarmClasses := ADR(__genArrAlarmClasses);");
                    sbAlarmAssignments.AppendLine(string.Format("\tm_iCountAlarmClasses := {0};", alarmClasses.Length));
                    sbAlarmAssignments.AppendLine("{implicit off}");
                }

                string strAlarmAssignments = sbAlarmAssignments.ToString();

                #endregion

                #region 4 Precondition-Check

                string strPrecondition = string.Empty;

                // Targets without the GE_V35 flag get a compile-time warning in FB_Init.
                if(!CompilerVersions.GE_V35)
                {
                    strPrecondition = string.Format("{{warning '{0}' show_compile}}\n", Strings.OnlyPreview_Warning);
                }
                #endregion

                #region 5 Initialisieren der MonitorQueue

                string strMonitorQInit = string.Empty;
                string strMonitorV1LatchInit = string.Empty;

                // Hands the queue declared in FbDeclaration to the library globals, with a size
                // equal to _iCountAlarmsWithStorage.
                if(CompilerVersions.GE_V35_8 && 0 < _iCountAlarmsWithStorage)
                {
                    strMonitorQInit = string.Format(@"
                            {0}.g_AlarmStorageQueue._paQueue := ADR(m_AlarmStorageQueue);
                            {0}.g_AlarmStorageQueue._iQueueSize := {1};
                            ", _libraryIdentifiers.AlarmGlobals, _iCountAlarmsWithStorage);

                    if (0 < _iMaxCountLatchVariables)
                    {
                        // Links each queue row to its own latch row. For example, rows 0 to 2 each
                        // point to an inner array of 4 latch variables.
                        strMonitorV1LatchInit = string.Format(@"
                                FOR i := 0 TO {0} DO
	                                m_AlarmStorageQueue[i].pLatchVariables := ADR(m_aLatchVariables[i]);
	                                m_AlarmStorageQueue[i].usiCountLatchVariables := {1};
                                END_FOR
                                ", (_iCountAlarmsWithStorage - 1), _iMaxCountLatchVariables);
                    }
                }

                #endregion

                #region 6 RestrictListLength for evaluation

                string strMaxLength = this.MaxSortingLimitAssignment;

                #endregion

                // The generated body runs in this order: group wiring and storage errors, the
                // group array and its count, and registration with the handler. Next come the
                // alarm and class assignments, then the warning, the queue setup and the sorting
                // limit.
                return string.Format(@"{0}{1}
	m_paitfAlarmGroups := ADR(gen_Arr);
	m_iCountAlarmGroups := {2};
	{3}AlarmGlobals.g_AlarmHandler.RegisterAlarmConfiguration(THIS^);
	{4}
	{5}{6}{7}{8}",
_alarmConfigurationObject.MessageGuidPragma, strAlarmGroupImpl, _alarmGroups.Length, "AlarmManager.", strAlarmAssignments, strPrecondition, strMonitorQInit, strMonitorV1LatchInit, strMaxLength);
            }
        }
        private string MaxSortingLimitAssignment
        {
            get
            {
                int limit = LocalTargetSettings.SortingMaxNumOfAlarmsForHistoryHelp(AlarmCommon.GetTargetSettings(_alarmConfigurationObject));
                if (limit != 0)
                {
                    string name = "AlarmManager.AlarmGlobals.g_AlarmLocalStorageLimit._uxiLimit";
                    return string.Format(@"{{IF defined(variable:{0})}} {1} := {2}; {{END_IF}}
", name, name, limit);
                }

                return string.Empty;
            }
        }

        private string MethodFbReinitDeclaration
        {
            get
            {
                return string.Format(@"{0}METHOD {1} : BOOL", _alarmConfigurationObject.MessageGuidPragma, METHOD_FB_REINIT);
            }
        }

        /// <summary>
        /// FB_Reinit reruns FB_Init with both inputs FALSE. From GE_V35_10 it also resets the
        /// metadata-file flag in the library globals.
        /// </summary>
        private string MethodFbReinitImplementation
        {
            get
            {
                LStringBuilder stImplCode = new LStringBuilder();

                stImplCode.Append("FB_Init(FALSE, FALSE);");
                if (CompilerVersions.GE_V35_10)
                {
                    stImplCode.AppendLine();
                    stImplCode.AppendLine(string.Format("{0}.g_xMetaDataFileCreated := FALSE;", _libraryIdentifiers.AlarmGlobals));
                }

                return stImplCode.ToString();
            }
        }

        private string MethodFbExitDeclaration
        {
            get
            {
                return string.Format(@"{0}METHOD {1} : BOOL
VAR_INPUT
	bInCopyCode : BOOL;
END_VAR", _alarmConfigurationObject.MessageGuidPragma, METHOD_FB_EXIT);
            }
        }

        private string MethodFbExitImplementation
        {
            get
            {
                string strNamespacePrefix = string.Empty;
                if(CompilerVersions.GE_V35_10)
                {
                    strNamespacePrefix = "AlarmManager.";
                }

                return string.Format(@"{{IF defined(variable:_ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_6_0_)}}
                        {0}AlarmGlobals.g_AlarmHandler.UnregisterAlarmConfiguration(THIS^);
                    {{END_IF}}
                ", strNamespacePrefix);
            }
        }

        private string MethodGetStorageDeclaration
        {
            get
            {
                return string.Format(@"{0}METHOD {1} : {2}IDatabaseFileAlarmStorage
", _alarmConfigurationObject.MessageGuidPragma, METHOD_GET_STORAGE, "AlarmManager.");
            }
        }

        /// <summary>
        /// Assigns the storage instance only when it was declared; otherwise the method body is
        /// left empty.
        /// </summary>
        private string MethodGetStorageImplementation
        {
            get
            {
                string strGetStorage = string.Empty;
                if (null != _storageObject)
                {
                    strGetStorage = string.Format("{0} := {1};", METHOD_GET_STORAGE, GENERATED_ALARM_STORAGE_INSTANCE);
                }
                return strGetStorage;
            }
        }

        private string MethodHasStorageDeclaration
        {
            get
            {
                return string.Format(@"{0}METHOD {1} : BOOL
", _alarmConfigurationObject.MessageGuidPragma, METHOD_HAS_STORAGE);
            }
        }

        /// <summary>
        /// Returns the input that FbDeclaration initializes from whether _storageObject was set.
        /// </summary>
        private string MethodHasStorageImplementation
        {
            get
            {
                return string.Format("{0} := m_bExistsAlarmStorage;", METHOD_HAS_STORAGE);
            }
        }

        private string MethodRegisterVariablesDeclaration
        {
            get
            {
                return string.Format(@"{0}METHOD {1}
", _alarmConfigurationObject.MessageGuidPragma, METHOD_REGISTER_VARIABLES);
            }
        }

        /// <summary>
        /// Registers every variable referenced by the used alarm classes and the groups with
        /// g_Datasources, between begin and end calls. The whole block compiles only if
        /// g_Datasources exists.
        /// </summary>
        private string MethodRegisterVariablesImplementation
        {
            get
            {
                StringBuilder sbImplementation = new StringBuilder();

                sbImplementation.AppendLine(@"{IF defined (variable:g_Datasources)}");
                sbImplementation.AppendLine(@" g_Datasources.BeginDataConfiguration(TRUE);");

                ICollection<string> referencedVariables = this.DetermineReferencedVariables();

                foreach (string var in referencedVariables)
                {
                    // Each variable's name is passed as a string literal, so a.b becomes
                    // UseData(ADR('a.b')).
                    sbImplementation.AppendLine(string.Format(@"   g_Datasources.UseData(ADR('{0}'));", var));
                }

                sbImplementation.AppendLine(@" g_Datasources.EndDataConfiguration();");
                sbImplementation.AppendLine(@"{END_IF}");

                return sbImplementation.ToString();
            }
        }

        #region #1 Alarm-GVL

        /// <summary>
        /// Yields __Alm__GVL, the name of the global variable list element.
        /// </summary>
        internal static string AlarmConfigurationGvlName
        {
            get
            {
                return string.Format("{0}_GVL", "__Alm_");
            }
        }

        internal static string AlarmConfigurationGlobalInstance
        {
            get
            {
                return "g_inst";
            }
        }

        /// <summary>
        /// This and the following four attribute properties return their attribute text only when
        /// GE_V35_1 is set and GE_V35_17 is not. Otherwise they return an empty string, and writing
        /// that string adds nothing.
        /// </summary>
        private string CompatiblityAttributeDataserverExtensionProvider
        {
            get
            {
                string compatiblityAttributeDataserverExtensionProvider = string.Empty;

                if(CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    compatiblityAttributeDataserverExtensionProvider = string.Format("{{attribute '{0}' := 'C3451056-3EA6-4499-8363-7BEDCD54174F'}}", "DataSourceExtensionProvider");
                }

                return compatiblityAttributeDataserverExtensionProvider;
            }
        }

        private string CompatibilityAttributeDataserverHiddenItem
        {
            get
            {
                string compatibilityAttributeDataserverHiddenItem = string.Empty;

                if(CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    compatibilityAttributeDataserverHiddenItem = string.Format("{{attribute '{0}'}}", "DataSourceHiddenItem");
                }

                return compatibilityAttributeDataserverHiddenItem;
            }
        }

        private string CompatibilityAttributeDataserverAlarmConfiguration
        {
            get
            {
                string compatibilityAttributeDataserverAlarmConfiguration = string.Empty;

                if(CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    compatibilityAttributeDataserverAlarmConfiguration = string.Format("{{attribute '{0}'}}", "AlarmConfiguration");
                }

                return compatibilityAttributeDataserverAlarmConfiguration;
            }
        }

        private string CompatibilityAttributeDataserverIgnore
        {
            get
            {
                string compatibilityAttributeDataserverIgnore = string.Empty;

                if(CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    compatibilityAttributeDataserverIgnore = string.Format("{{attribute '{0}'}}", "DataSourceIgnore");
                }

                return compatibilityAttributeDataserverIgnore;
            }
        }

        private string CompatibilityAttributeDataserverForceSignature
        {
            get
            {
                string compatibilityAttributeDataserverForceSignature = string.Empty;

                if(CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    compatibilityAttributeDataserverForceSignature = string.Format("{{attribute '{0}'}}", "DataSourceForceSignature");
                }

                return compatibilityAttributeDataserverForceSignature;
            }
        }

        private string GvlDeclaration
        {
            get
            {
                return string.Format(@"VAR_GLOBAL
	{{implicit on}}
    {0}
    {1}
	{2} : {3};
	{{implicit off}}
END_VAR", this.CompatibilityAttributeDataserverHiddenItem, this.CompatiblityAttributeDataserverExtensionProvider, AlarmConfigurationGlobalInstance, this.AlarmConfigurationFbName);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Writes all generated pieces as XML into a string; each method element points to the
        /// block through pou-id. WriteRaw inserts the structured text unchanged, while WriteString
        /// escapes XML special characters.
        /// </summary>
        protected override string GenerateLanguageModel(List<List<string>> codeTables)
        {
            StringWriter sWriter = null;
            XmlTextWriter xWriter = null;
            try
            {
                sWriter = new StringWriter();
                xWriter = new XmlTextWriter(sWriter);

                // In this mode the output is only the three enum fragments, with no pou element,
                // methods or GVL.
                if (this._bGenerateOnlyEnumsInPrecompileContext)
                {
                    xWriter.WriteRaw(this._alarmGroupEnumGenerator.GenerateCode(codeTables));
                    xWriter.WriteRaw(this._alarmGroupInternalEnumGenerator.GenerateCode(codeTables));
                    xWriter.WriteRaw(this._alarmClassInternalEnumGenerator.GenerateCode(codeTables));
                }
                else
                {
                    #region #1 Hauptbaustein

                    xWriter.WriteStartElement("pou");
                    // The element ids come from the stored language model data, so they stay the
                    // same across generations.
                    xWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                    xWriter.WriteAttributeString("name", this.AlarmConfigurationFbName);

                    xWriter.WriteStartElement("interface");
                    xWriter.WriteString(this.CompatibilityAttributeDataserverForceSignature);
                    xWriter.WriteString(this.CompatibilityAttributeDataserverIgnoreParent);
                    xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                    xWriter.WriteRaw(this.FbDeclaration);
                    xWriter.WriteEndElement();

                    xWriter.WriteStartElement("body");
                    xWriter.WriteRaw(this.FbImplementation);
                    xWriter.WriteEndElement();

                    xWriter.WriteEndElement();
                    #endregion

                    #region #2 Methoden

                    #region #2.1 FB_Init
                    xWriter.WriteStartElement("method");
                    xWriter.WriteAttributeString("id", this._alarmConfigurationObject.LanguageModelData.MethodFB_InitGuid.ToString());
                    xWriter.WriteAttributeString("pou-id", this._alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                    xWriter.WriteAttributeString("name", METHOD_FB_INIT);
                    xWriter.WriteStartElement("interface");
                    xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                    xWriter.WriteRaw(this.MethodFbInitDeclaration);
                    xWriter.WriteEndElement();
                    // The method body is added through the shared Utils helper, which also
                    // receives codeTables.
                    Utils.AddMethodImplementation(this.MethodFbInitImplementation, xWriter, codeTables);
                    xWriter.WriteEndElement();
                    #endregion

                    // FB_Reinit and FB_Exit are emitted only under GE_V35_6, so without that flag
                    // no unregister code is generated.
                    if (CompilerVersions.GE_V35_6)
                    {
                        #region #2.1 FB_Reinit
                        xWriter.WriteStartElement("method");
                        xWriter.WriteAttributeString("id", this._alarmConfigurationObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
                        xWriter.WriteAttributeString("pou-id", this._alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                        xWriter.WriteAttributeString("name", METHOD_FB_REINIT);
                        xWriter.WriteStartElement("interface");
                        xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                        xWriter.WriteRaw(this.MethodFbReinitDeclaration);
                        xWriter.WriteEndElement();
                        Utils.AddMethodImplementation(this.MethodFbReinitImplementation, xWriter, codeTables);
                        xWriter.WriteEndElement();
                        #endregion
                        #region #2.2 FB_Exit
                        xWriter.WriteStartElement("method");
                        xWriter.WriteAttributeString("id", this._alarmConfigurationObject.LanguageModelData.MethodFB_ExitGuid.ToString());
                        xWriter.WriteAttributeString("pou-id", this._alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                        xWriter.WriteAttributeString("name", METHOD_FB_EXIT);
                        xWriter.WriteStartElement("interface");
                        xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                        xWriter.WriteRaw(this.MethodFbExitDeclaration);
                        xWriter.WriteEndElement();
                        Utils.AddMethodImplementation(this.MethodFbExitImplementation, xWriter, codeTables);
                        xWriter.WriteEndElement();
                        #endregion
                    }

                    #region #2.3 GetStorage
                    xWriter.WriteStartElement("method");
                    xWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.MethodGetStorageGuid.ToString());
                    xWriter.WriteAttributeString("pou-id", _alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                    xWriter.WriteAttributeString("name", METHOD_GET_STORAGE);
                    xWriter.WriteStartElement("interface");
                    xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                    xWriter.WriteRaw(this.MethodGetStorageDeclaration);
                    xWriter.WriteEndElement();
                    Utils.AddMethodImplementation(this.MethodGetStorageImplementation, xWriter, codeTables);
                    xWriter.WriteEndElement();
                    #endregion

                    #region #2.4 HasStorage
                    // HasStorage is emitted only under GE_V35_1, the same lower bound the
                    // compatibility attributes use.
                    if (CompilerVersions.GE_V35_1)
                    {
                        xWriter.WriteStartElement("method");
                        xWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.MethodHasStorageGuid.ToString());
                        xWriter.WriteAttributeString("pou-id", _alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                        xWriter.WriteAttributeString("name", METHOD_HAS_STORAGE);
                        xWriter.WriteStartElement("interface");
                        xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                        xWriter.WriteRaw(this.MethodHasStorageDeclaration);
                        xWriter.WriteEndElement();
                        Utils.AddMethodImplementation(this.MethodHasStorageImplementation, xWriter, codeTables);
                        xWriter.WriteEndElement();
                    }
                    #endregion

                    #region #2.5 RegisterVariables
                    if (CompilerVersions.GE_V35_10)
                    {
                        // This method has no stored id. A SHA1 name-based GUID built from the
                        // plug-in GUID, the object GUID and the method name gives the same id on
                        // every run for the same object.
                        Guid registerVariablesGuid = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, this._alarmConfigurationObject.MetaObject.ObjectGuid, METHOD_REGISTER_VARIABLES, GuidHelper.UUIDVersion.SHA1);
                        xWriter.WriteStartElement("method");
                        xWriter.WriteAttributeString("id", registerVariablesGuid.ToString());
                        xWriter.WriteAttributeString("pou-id", this._alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                        xWriter.WriteAttributeString("name", METHOD_REGISTER_VARIABLES);
                        xWriter.WriteStartElement("interface");
                        xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                        xWriter.WriteRaw(this.MethodRegisterVariablesDeclaration);
                        xWriter.WriteEndElement();
                        Utils.AddMethodImplementation(this.MethodRegisterVariablesImplementation, xWriter, codeTables);
                        xWriter.WriteEndElement();
                    }
                    #endregion
                    #endregion

                    // In full mode the two internal enums require GE_V35_3, unlike precompile
                    // mode, which always writes all three enums.
                    xWriter.WriteRaw(this._alarmGroupEnumGenerator.GenerateCode(codeTables));
                    if (CompilerVersions.GE_V35_3)
                    {
                        xWriter.WriteRaw(this._alarmGroupInternalEnumGenerator.GenerateCode(codeTables));
                        xWriter.WriteRaw(this._alarmClassInternalEnumGenerator.GenerateCode(codeTables));
                    }

                    #region #3 Globale Referenz GVL
                    xWriter.WriteStartElement("global-interface");
                    xWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.GVLGuid.ToString());
                    xWriter.WriteAttributeString("name", AlarmConfigurationGvlName);
                    xWriter.WriteStartElement("interface");
                    // The GVL interface starts with the signature flag attribute at a fixed value,
                    // followed by the compatibility attributes and the declaration.
                    xWriter.WriteString(string.Format(@"{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1107296256L));
                    xWriter.WriteString(CompatibilityAttributeDataserverAlarmConfiguration);
                    xWriter.WriteString(this.CompatiblityAttributeDataserverExtensionProvider);
                    xWriter.WriteString(this.CompatibilityAttributeDataserverForceSignature);
                    xWriter.WriteString(Utils.AttributeGeneratedIfNecessary);
                    xWriter.WriteString(GvlDeclaration);
                    xWriter.WriteEndElement();
                    xWriter.WriteEndElement();
                    #endregion
                }
            }
            finally
            {
                // Closing both writers in finally also happens when a generator throws. A
                // StringWriter still returns its text after Close, which the return below relies
                // on.
                if (xWriter != null)
                {
                    xWriter.Close();
                }

                if (sWriter != null)
                {
                    sWriter.Close();
                }
            }
            return sWriter.ToString();
        }

        /// <summary>
        /// Die im AlarmConfigurationSTCodeGenerator deklarierten  verwendeten AlarmClass-Instanzen werden alfabetisiert zurückgegeben.
        /// </summary>
        private AlarmClassObject[] DetermineUsedAlarmClasses(int iProjectHandle)
        {
            // The cache means the project handle passed on the first call fixes the result for
            // this generator's lifetime. The method collects the classes referenced by local
            // alarms or mapped from remote devices, each once, and sorts them by name.
            if (null == _usedAlarmClasses)
            {
                 Guid alarmConfigurationGuid = _alarmConfigurationObject.MetaObject.ObjectGuid;
                List<IObject> allAlarmClasses = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmClassObject), alarmConfigurationGuid);

                Dictionary<Guid, AlarmClassObject> dict = new Dictionary<Guid,AlarmClassObject>();
                Dictionary<string, AlarmClassObject> dictAC = new Dictionary<string, AlarmClassObject>();
                Dictionary<AlarmClassObject, Object> usedAlarmClasses = new Dictionary<AlarmClassObject, Object>();

                for (int i = 0; i < allAlarmClasses.Count; i++)
                {
                    AlarmClassObject alarmClass = (AlarmClassObject)allAlarmClasses[i];

                    // Dictionary.Add throws ArgumentException when two classes share a GUID or a
                    // name, so both keys must be unique below the configuration.
                    dict.Add(alarmClass.MetaObject.ObjectGuid, alarmClass);
                    dictAC.Add(alarmClass.MetaObject.Name, alarmClass);
                }

                // With no classes at all the search is skipped and an empty array is cached.
                if (0 < dict.Count)
                {
                    // Durchlauf jedes Alarms
                    if (_alarmGroups != null)
                    {
                        for (int i = 0; i < _alarmGroups.Length; i++)
                        {
                            IAlarm[] alarms = _alarmGroups[i].Alarms;

                            if (alarms != null)
                            {
                                for (int ii = 0; ii < alarms.Length; ii++)
                                {
                                    // Only alarms of the concrete Alarm class are inspected,
                                    // because AlarmClassReference is read from that class.
                                    Alarm currentAlarm = alarms[ii] as Alarm;

                                    if (null != currentAlarm)
                                    {
                                        AlarmClassObject alarmClass = null;
                                        NameGuidReference alarmClassReference = currentAlarm.AlarmClassReference;

                                        if (alarmClassReference != null)
                                        {
                                            // The GUID is tried first and the name second, so a
                                            // reference whose GUID matches no class can still
                                            // resolve by name.
                                            if(!dict.TryGetValue(alarmClassReference.Guid, out alarmClass))
                                            {
                                                dictAC.TryGetValue(alarmClassReference.Name, out alarmClass);
                                            }
                                        }

                                        // The dictionary acts as a set, so a class used by many
                                        // alarms is added once.
                                        if (null != alarmClass && !usedAlarmClasses.ContainsKey(alarmClass))
                                        {
                                            usedAlarmClasses.Add(alarmClass, null);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Classes that remote devices map by name to a local class also count as used.
                    // Blank mappings are ignored.
                    if (null != _remoteAlarmsObject && _remoteAlarmsObject.RemoteDevices != null)
                    {
                        foreach (IRemoteDevice remoteDevice in _remoteAlarmsObject.RemoteDevices)
                        {
                            if (remoteDevice.AlarmConfiguration.AlarmClasses != null)
                            {
                                foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                                {
                                    if (!string.IsNullOrWhiteSpace(remoteAlarmClass.MappedLocalAlarmClass))
                                    {
                                        AlarmClassObject alarmClass = null;
                                        dictAC.TryGetValue(remoteAlarmClass.MappedLocalAlarmClass, out alarmClass);

                                        if (null != alarmClass && !usedAlarmClasses.ContainsKey(alarmClass))
                                        {
                                            usedAlarmClasses.Add(alarmClass, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                List<AlarmClassObject> result = new List<AlarmClassObject>();
                result.AddRange(usedAlarmClasses.Keys);
                // Sorting by name makes the slot indexes depend only on class names. For example,
                // classes Warning and Error give Error slot 0 and Warning slot 1.
                result.Sort(new AlarmClassComparer());

                _usedAlarmClasses = result.ToArray();
            }

            return _usedAlarmClasses;
        }

        /// <summary>
        /// Collects the expressions of the used alarm classes and of all groups, then extracts each
        /// variable access with a new expression finder. It returns the distinct access texts
        /// sorted, or an empty list when there are no expressions.
        /// </summary>
        private ICollection<string> DetermineReferencedVariables()
        {
            List<string> vars = new List<string>();
            List<string> expressions = new List<string>();

            AlarmClassObject[] alarmClasses = this.DetermineUsedAlarmClasses(_alarmConfigurationObject.MetaObject.ProjectHandle);

            if (alarmClasses != null && 0 < alarmClasses.Length)
            {
                for (int iClass = 0; iClass < alarmClasses.Length; iClass++)
                {
                    expressions.AddRange(alarmClasses[iClass].DetermineExpressions());
                }
            }

            if (_alarmGroups != null && 0 < _alarmGroups.Length)
            {
                for (int iClass = 0; iClass < _alarmGroups.Length; iClass++)
                {
                    expressions.AddRange(_alarmGroups[iClass].DetermineExpressions());
                }
            }

            if (0 < expressions.Count)
            {
                // Keys are compared ignoring case, so PLC_PRG.x and plc_prg.X collapse into one
                // entry, keeping the spelling met first.
                Dictionary<string, object> dictExpressions = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                foreach (string expr in expressions)
                {
                    IExpressionFinder expressionFinder = APEnvironment.CreateExpressionFinder();

                    ICollection<IExpression> varList = expressionFinder.FindVariableAccesses(expr, true);

                    foreach (IExpression expressionVar in varList)
                    {
                        string strExpr = expressionVar.ToString();
                        if (!dictExpressions.ContainsKey(strExpr))
                        {
                            dictExpressions.Add(strExpr, null);
                        }
                    }
                }

                vars.AddRange(dictExpressions.Keys);
                // Sorted with the default string comparer; this order becomes the order of the
                // UseData calls.
                vars.Sort();
            }

            return vars;
        }

        #region Alarm Class GVL

        /// <summary>
        /// Orders classes by MetaObject.Name using string.CompareTo, which is culture-sensitive.
        /// </summary>
        private class AlarmClassComparer : IComparer<AlarmClassObject>
        {
            public int Compare(AlarmClassObject x, AlarmClassObject y)
            {
                return x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Gives gen_Inst_Warning_AlarmClass for a class named Warning, and an empty string when
        /// the class or its meta object is null.
        /// </summary>
        internal static string GetAlarmClassInstanceName(AlarmClassObject alarmClass)
        {
            if (null == alarmClass || null == alarmClass.MetaObject)
            {
                return "";
            }
            return string.Format("gen_Inst_{0}_AlarmClass", alarmClass.MetaObject.Name);
        }
        #endregion
    }
}
