using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Container Object which holds all necessary code generation related guids like 
    /// e.g. FB_Instance or Methods
    /// </summary>
    [TypeGuid("{FEEE3291-FC4A-4055-B9B9-C248CC08B59C}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmGroupLanguageModelData : GenericObject2
    {
        /// <summary>
        /// Resulting UUID of the alarm group function block instance
        /// </summary>
        internal Guid FbInstanceGuid
        {
            get
            {
                return _fbInstanceGuid;
            }
        }

        /// <summary>
        /// Guid for implizit TC 3.4.3.x Method IsDeactivated
        /// </summary>
        [Obsolete("Do not use! Replaced by MethodIsDeactivatedGuid_GE_3_5_1_0")]
        internal Guid MethodIsDeactivatedGuid_LT_3_5_1_0
        {
            // Kept only so stored data with the IsDeactivatedGuid key still loads; new code reads
            // MethodIsDeactivatedGuid_GE_3_5_1_0.
            get
            {
                return _methodIsDeactivatedGuid;
            }
        }

        /// <summary>
        /// Guid for implizit TC 3.5.1.0 Method IsDeactivated
        /// </summary>
        internal Guid MethodIsDeactivatedGuid_GE_3_5_1_0
        {
            get
            {
                return _methodIsDeactivatedGuid_GE_3_5_1_0;
            }
        }

        /// <summary>
        /// Uuid of the alarm group method GetAlarms
        /// </summary>
        internal Guid MethodGetAlarmsGuid
        {
            get { return _methodGetAlarmsGuid; }
        }

        /// <summary>
        /// Uuid of the alarm group method GetEvents
        /// </summary>
        internal Guid MethodGetEventsGuid
        {
            get { return _methodGetEventsGuid; }
        }

        /// <summary>
        /// Uuid of the alarm expression evaluator function block instance
        /// </summary>
        internal Guid ExpressionEvaluatorGuid
        {
            get { return _fbExprEvaluatorGuid; }
        }

        /// <summary>
        /// Uuid of the alarm expression evaluator function block method IsTrue
        /// </summary>
        internal Guid MethodIsTrueGuid
        {
            get { return _methodIsTrueGuid; }
        }

        /// <summary>
        /// Uuid of the alarm expression evaluator literal hold function block instance
        /// </summary>
        internal Guid ChangeEvaluatorGuid
        {

            // The field is stored under a key ending in a space.
            get { return _fbChangeEvaluatorGuid; }
        }

        /// <summary>
        /// Uuid of the alarm expression evaluator literal hold function block method HasChanged
        /// </summary>
        internal Guid MethodHasChangedGuid
        {
            get { return _methodHasChangedGuid; }
        }

        /// <summary>
        /// Uuid of the deactivation condition function block instance
        /// </summary>
        internal Guid DeactivatorGuid
        {
            get { return _fbDeactivatorGuid; }
        }

        /// <summary>
        /// Guid for implizit TC 3.4.3.x Method IsDeactivated
        /// </summary>
        [Obsolete("Do not use! Replaced by DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0")]
        internal Guid DeactivatorMethodIsDeactivatedGuid_LT_3_5_1_0
        {
            // Kept for loading stored data only; use
            // DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0.
            get
            {
                return _methodDeactivatorIsDeactivatedGuid;
            }
        }

        /// <summary>
        /// Guid for implizit TC 3.5.1.0 Method IsDeactivated
        /// </summary>
        internal Guid DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0
        {
            get
            {
                return _methodDeactivatorIsDeactivatedGuid_GE_3_5_1_0;
            }
        }

        /// <summary>
        /// Uuid of the SetActiveAlarm method belonging to the corresponding methods interface
        /// Method SetActiveAlarm is not declared in language model and therefore for TC 3.5.1.0 and higher
        /// not while generating implicit method declarations (as done for e.g. IsTrue or IsDeactivated)
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodSetActiveAlarmGuid
        {
            // This method is not declared in the language model, so the GUID kept here is its only
            // source of identity.
            get { return _methodSetActiveAlarmGuid; }
        }

        /// <summary>
        /// Uuid of the SetActiveAlarmCount method belonging to the corresponding methods interface
        /// Method SetActiveAlarmCount is not declared in language model and therefore for TC 3.5.1.0 and higher
        /// not while generating implicit method declarations (as done for e.g. IsTrue or IsDeactivated)
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodSetActiveAlarmCountGuid
        {
            get { return _methodSetActiveAlarmCountGuid; }
        }

        /// <summary>
        /// Uuid of the GetValueProvider method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodGetValueProviderGuid
        {
            get { return _methodGetValueProviderGuid; }
        }

        /// <summary>
        /// Uuid of the GetTextListName method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodGetTextListNameGuid
        {
            get { return _methodGetTextListNameGuid; }
        }

        /// <summary>
        /// Uuid of the value provider function block instance
        /// </summary>
        internal Guid ValueProviderGuid
        {

            get { return _fbValueProviderGuid; }
        }

        /// <summary>
        /// Uuid of the GetValue method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodGetValueGuid
        {
            get { return _methodGetValueGuid; }
        }

        /// <summary>
        /// Uuid of the RaiseEvent method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodRaiseEventGuid
        {
            get { return _methodRaiseEventGuid; }
        }

        /// <summary>
        /// Uuid of the RaiseEvent2 method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodRaiseEvent2Guid
        {
            // Backed by the reserved slot GuidReservedPouMethod2, not by a key named after the
            // method.
            get { return _methodRaiseEvent2Guid; }
        }

        /// <summary>
        /// Method declaration which is referenced from type alarm and give access to its name from gen code
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodGetNameGuid
        {
            get { return _methodGetNameGuid; }
        }

        /// <summary>
        /// Method declaration which is referenced from TYPE _Alarm_Group and give access to its internal id from gen code
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodGetInternalIDGuid
        {
            get { return _methodGetInternalIDGuid; }
        }

        /// <summary>
        /// Stored under GetStringIDGuid with storage version 3.5.0.0.
        /// </summary>
        internal Guid MethodGetStringIDGuid
        {
            get { return _methodGetStringIDGuid; }
        }

        /// <summary>
        /// Guid for this AlarmGroup's dedicated enum type Alm_AlarmConfiguration_AlarmID_Agn,
        /// defining UINT-Constants for each Alarm
        /// </summary>
        internal Guid AlarmIDEnumGuid
        {
            get { return _alarmIDEnumGuid; }
        }

        /// <summary>
        /// Uuid of the FB_Init method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodFB_InitGuid
        {
            get { return _methodFB_InitGuid; }
        }

        /// <summary>
        /// Uuid of the FB_Reinit method belonging to the corresponding methods interface
        /// </summary>
        /// <returns>Uuid</returns>
        internal Guid MethodFB_ReinitGuid
        {
            get { return _methodFB_ReinitGuid; }
        }

        /// <summary>
        /// Uuid of the inhibit online change pragma dummy
        /// </summary>
        internal Guid InhibitOnlineChangeGuid
        {
            get { return _fbInhibitOnlineChangeGuid; }
        }

        /// <summary>
        /// Backed by reserved slot GuidReservedPouMethod0.
        /// </summary>
        internal Guid MethodGetTextIDGuid
        {
            get { return _methodGetTextIDGuid; }
        }

        /// <summary>
        /// Backed by reserved slot GuidReservedPouMethod1.
        /// </summary>
        internal Guid MethodGetStringID2Guid
        {
            get { return _methodGetStringID2Guid; }
        }

        /// <summary>
        /// Guid contianer which stores the Guid for the dedicated FB_Instance for this alarm group instance
        /// </summary>
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbInstanceGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated Method IsDeactivated for this alarm group instance
        /// </summary>
        [DefaultSerialization("IsDeactivatedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodIsDeactivatedGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the implizit TC 3.5.1.0 Method AlarmgroupIsDeactivated
        /// </summary>
        [DefaultSerialization("AlarmgroupIsDeactivatedGuid")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodIsDeactivatedGuid_GE_3_5_1_0 = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated Methood GetAlarms for this alarm group instance
        /// </summary>
        [DefaultSerialization("GetAlarms")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetAlarmsGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated Methood GetEvents for this alarm group instance
        /// </summary>
        [DefaultSerialization("GetEvents")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetEventsGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for generation of the dedicated FB_Instance for this alarm group alarm expression evaluator instance
        /// </summary>
        [DefaultSerialization("ExprEvaluatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbExprEvaluatorGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for generation of the dedicated FB_Instance for this alarm group alarm expression literal hold instance
        /// </summary>
        [DefaultSerialization("ChangeEvaluatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbChangeEvaluatorGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated Methood IsTrue for this alarm expression evaluator instance
        /// </summary>
        [DefaultSerialization("IsTrueGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodIsTrueGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated FB_Instance for this alarm groups deactivator
        /// </summary>
        [DefaultSerialization("DeactivatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbDeactivatorGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the dedicated Methood HasChanged for this alarm expression literal hold instance
        /// </summary>
        [DefaultSerialization("HasChangedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodHasChangedGuid = Guid.NewGuid();

        /// <summary>
        /// Guid containr which stores the Guid for the dedicated Method IsDeactivated for this alarm group's deactivator instance
        /// </summary>
        [DefaultSerialization("IsDeactivatedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodDeactivatorIsDeactivatedGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the implizit TC 3.5.1.0 Method DeactivatorIsDeactivated
        /// </summary>
        [DefaultSerialization("DeactivatorIsDeactivatedGuid")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodDeactivatorIsDeactivatedGuid_GE_3_5_1_0 = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the SetActiveAlarm method belonging to the corresponding methods interface
        /// Method SetActiveAlarm is not declared in language model and therefore for TC 3.5.1.0 and higher
        /// not while generating implicit method declarations (as done for e.g. IsTrue or IsDeactivated)
        /// </summary>
        [DefaultSerialization("SetActiveAlarmGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodSetActiveAlarmGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the SetActiveAlarmCount method belonging to the corresponding methods interface
        /// Method SetActiveAlarmCount is not declared in language model and therefore for TC 3.5.1.0 and higher
        /// not while generating implicit method declarations (as done for e.g. IsTrue or IsDeactivated)
        /// </summary>
        [DefaultSerialization("SetActiveAlarmCountGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodSetActiveAlarmCountGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the GetValueProvider method belonging to the corresponding methods interface
        /// </summary>
        [DefaultSerialization("GetValueProviderGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetValueProviderGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the GetTextListName method belonging to the corresponding methods interface
        /// </summary>
        [DefaultSerialization("GetTextListNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetTextListNameGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for generation of the dedicated FB_Instance for this alarms value provider
        /// </summary>
        [DefaultSerialization("ValueProviderGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbValueProviderGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the GetValue method belonging to the corresponding methods interface
        /// </summary>
        [DefaultSerialization("GetValueGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetValueGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid of the RaiseEvent method belonging to the corresponding methods interface
        /// </summary>
        [DefaultSerialization("RaiseEventGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodRaiseEventGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for this alarms's dedicated method GetName belonging to its corresponding methods interface _ProtoTypeAlarm_
        /// </summary>
        [DefaultSerialization("GetNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetNameGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for this alarm group's dedicated method GetInternalID belonging to its corresponding methods interface _ProtoTypeAlarmGroup_
        /// </summary>
        [DefaultSerialization("GetInternalIDGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetInternalIDGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the alarm group's dedicated method GetStringID belonging to its corresponding methods interface _ProtoTypeAlarmGroup_
        /// </summary>
        [DefaultSerialization("GetStringIDGuid")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetStringIDGuid = Guid.NewGuid();

        /// <summary>
        /// Guid for this AlarmGroup's dedicated enum type Alm_AlarmConfiguration_AlarmID_Agn,
        /// defining UINT-Constants for each Alarm
        /// </summary>
        [DefaultSerialization("AlarmIDEnumGuid")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _alarmIDEnumGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the alarm group's dedicated method FB_Init
        /// </summary>
        [DefaultSerialization("FB_InitGuid")]
        [StorageVersion("3.5.6.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodFB_InitGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the alarm group's dedicated method FB_Reinit
        /// </summary>
        [DefaultSerialization("FB_ReinitGuid")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodFB_ReinitGuid = Guid.NewGuid();

        /// <summary>
        /// Guid container which stores the Guid for the pragma InhibitOnlineChange implementation
        /// </summary>
        [DefaultSerialization("InhibitOnlineChangeGuid")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbInhibitOnlineChangeGuid = Guid.NewGuid();
        
        /// <summary>
        /// Guid contianer which stores the Guid for the alarm group's dedicated method GetTextID. The method has no value yet, it is reserved for possible future functions.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod0")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetTextIDGuid = Guid.NewGuid();

        /// <summary>
        /// The key names a reserved slot, not the method. Renaming the key to match the field would
        /// stop previously stored GUIDs from being read back.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod1")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodGetStringID2Guid = Guid.NewGuid();

        /// <summary>
        /// Slot 2 is taken by RaiseEvent2. The next free slot is GuidReservedPouMethod3.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod2")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodRaiseEvent2Guid = Guid.NewGuid();

        /// <summary>
        /// Slots 3 to 10 have no accessor. They are still stored, so each group already holds fixed
        /// GUIDs for these slots once saved.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod3")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod3 = Guid.NewGuid();

        /// <summary>
        /// Slot keys must stay unique within the class so each loads into its own field.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod4")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod4 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod5")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod5 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod6")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod6 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod7")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod7 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod8")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod8 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod9")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod9 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod10")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _guidReservedPouMethod10 = Guid.NewGuid();

    }
}
