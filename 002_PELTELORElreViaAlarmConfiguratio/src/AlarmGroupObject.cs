/*
 * Holds a group of alarms keyed by their string ID. Each alarm also gets a numeric internal ID
 * from a generator whose state is persisted. The group is linked to a text list and an alarm
 * storage object through name-and-guid references that are resolved lazily. The serialized
 * hashtable is the primary store. A sorted list, an internal-ID index and an enum-value map are
 * derived from it and are reset or rebuilt whenever AddAlarm, RemoveAlarm or the ID repair methods
 * change it. Edits to column 0 of the referenced text list rename alarm IDs and HigherPrioAlarm
 * references on a modifiable copy obtained from the object manager. The group deactivation text
 * and the per-alarm columns also feed search and replace, refactoring, expression collection and
 * ST code generation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.DataSourcesObject.Utilities.Search; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.TextList;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Only the members tagged with DefaultSerialization below are stored. Every other field is a
    /// cache that is refilled at runtime from those members or from the object manager.
    /// </summary>
    [StorageVersion("3.4.3.0")]
    [TypeGuid("{21F4ED1D-EC95-4666-820E-4ABF64D93D6B}")]
    sealed class AlarmGroupObject
        :
        AlarmConfigurationChildObject,
        IAlarmGroupObject4,
        Refactoring.ISupportsRefactoringRenameOperation,
        Refactoring.ISupportsRefactoringRemoveOperation,
        Refactoring.ISupportsGenericRefactoringOperation,
        IHasExpression
    {
        #region *** Attributes ***
        /// <summary>
        /// The group's own numeric ID, exposed through InternalID. The constructor sets it to 0,
        /// and duplication copies the value.
        /// </summary>
        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(0u)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private uint _uiID = 0;

        /// <summary>
        /// Group-wide deactivation expression text. Search/replace uses it at
        /// EditorPosition.AlarmGroupDeactivation, and so do Rename, Refactor and
        /// DetermineExpressions. When it is null or empty, all of these paths skip it.
        /// </summary>
        [DefaultSerialization("Deactivation")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDeactivation = null;

        /// <summary>
        /// Liste <see cref="NameGuidReference"/>
        /// </summary>
        [DefaultSerialization("TextListReference")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private NameGuidReference _textListReference = null;

        /// <summary>
        /// <see cref="NameGuidReference"/>
        /// </summary>
        [DefaultSerialization("AlarmStorage")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private NameGuidReference _alarmStorageReference = null;

        /// <summary>
        /// Primary alarm store, keyed by each alarm's string ID with the IAlarm as value. Because
        /// the key is the ID, an alarm's ID can only change by removing the alarm and adding it
        /// again, which is what UpdateAlarmID does.
        /// </summary>
        [DefaultSerialization("Alarms")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private Hashtable _htAlarms = new Hashtable();

        // hier kommen elemente dazu, die NICHT serialisiert werden

        /// <summary>
        /// Used to cache the TextListObject reference.
        /// Not persistent.
        /// </summary>
        private ITextListObject _textList = null;

        /// <summary>
        /// Used to cache the AlarmStorageObject reference.
        /// Not persistent.
        /// </summary>
        private IAlarmStorageObject _alarmStorage = null;

        // hier kommen die elemente dazu die nicht serialisiert werden
        private Dictionary<uint, IAlarm> _htAlarmsByInternalID = null;

        // Dictionary<IAlarm, long>
        private Dictionary<IAlarm, long> _htEnumValuesByAlarms = null;


        /// <summary>
        /// Data handed to code generation through LanguageModelData. UpdateGuids replaces it with a
        /// new empty instance.
        /// </summary>
        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private CodeGeneration.AlarmGroupLanguageModelData _alarmGroupLanguageModelData =
            new CodeGeneration.AlarmGroupLanguageModelData();


        /// <summary>
        /// Persists the state of _idGen as a string, so internal IDs already handed out are still
        /// known to the generator after loading. The getter stores the generator and the setter
        /// restores it.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string AlarmIdGeneratorString
        {
            get
            {
                return _idGen.StoreToString();
            }
            set
            {
                _idGen.RestoreFromString(value);
            }
        }

        /// <summary>
        /// Source of new internal alarm IDs. AddAlarm, DistributeInternalAlarmIDs and
        /// EliminateInternalAlarmIDs0 draw from it or register numbers with it.
        /// </summary>
        private AlarmIdGenerator _idGen = new AlarmIdGenerator();

        /// <summary>
        /// Sorted cache of the hashtable values, filled lazily by AlarmsFast. An empty list means
        /// rebuild on the next read, which is how ClearAlarmsCache invalidates it.
        /// </summary>
        private List<IAlarm> _lAlarms = new List<IAlarm>();
        #endregion

        #region *** ctors, dtor, resetter ***
        /// <summary>
        /// Subscribes through a weakly referencing forwarder, so the global notifier does not keep
        /// every group alive just because it is subscribed.
        /// </summary>
        public AlarmGroupObject()
            : base()
        {
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged +=
                new TextListRowEventHandler(new WeakTextListRowChangedHandler(this).OnTextListRowChanged);
            this._uiID = 0;
        }

        /// <summary>
        /// Forwards text list row changes to a group without keeping the group alive, and removes
        /// itself once the group has been collected.
        /// </summary>
        private sealed class WeakTextListRowChangedHandler
        {
            /// <summary>
            /// Holds the group weakly, so the group can be collected even though the notifier still
            /// references this forwarder.
            /// </summary>
            private readonly WeakReference _group;

            public WeakTextListRowChangedHandler(AlarmGroupObject group)
            {
                _group = new WeakReference(group);
            }

            public void OnTextListRowChanged(object sender, TextListRowChangedEventArgs e)
            {
                // Target becomes null once the group has been collected.
                AlarmGroupObject group = _group.Target as AlarmGroupObject;
                // When the group is gone, the forwarder unsubscribes itself. The new delegate has
                // the same target and method, so delegate equality makes the removal match the
                // original subscription.
                if (group != null)
                    group.OnTextListRowChanged(sender, e);
                else
                    APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= new TextListRowEventHandler(OnTextListRowChanged);
            }
        }

        ~AlarmGroupObject()
        {
            // The constructor subscribes through a weak forwarder, which removes itself once this
            // object is collected; this removal only matches a direct subscription.
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -=
               new TextListRowEventHandler(this.OnTextListRowChanged);
            ClearAlarmsCache();
        }

        /// <summary>
        /// Must follow any change to the hashtable or to an alarm's InternalID, because the cached
        /// order depends on both. The next AlarmsFast read rebuilds the list.
        /// </summary>
        internal void ClearAlarmsCache()
        {
            _lAlarms.Clear();
        }

        /// <summary>
        /// möchte lieber nicht den 'getter' der Eigenschaft AlarmStorage nehmen. Sonst muss man extra ein <see cref="IProject3"/> angeben
        /// </summary>
        /// <returns></returns>
        internal bool IsAlarmStorageConfigured()
        {
            // True as soon as either a stored reference or a cached object exists. The storage
            // object is neither resolved nor checked here.
            return _alarmStorageReference != null || _alarmStorage != null;
        }

        #endregion

        /// <summary>
        /// Handles edits in the referenced text list. Only column 0 edits are handled, and the old
        /// and new cell values are treated as an old and new alarm ID. The row is then passed to
        /// the ID rename and to the HigherPrioAlarm update, in that order.
        /// </summary>
        void OnTextListRowChanged(object sender, TextListRowChangedEventArgs e)
        {
            if (e.ColumnIndex != 0) // keine Spalte 0 ?
            {
                return;
            }

            if (_textListReference == null) // noch keine Textliste angegeben ?
            {
                return;
            }

            if (Guid.Empty == e.ObjectGuid) // kein Objektbezug ?
            {
                return;
            }

            // Reads the changed object so its name can be compared when its guid differs from the
            // stored reference.
            IMetaObject objectTL = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            // Continues when either the guid or the name matches the reference, so a text list
            // that was recreated with the same name still counts.
            if (!e.ObjectGuid.Equals(_textListReference.Guid) && !objectTL.Name.Equals(_textListReference.Name)) // Textliste != der verweisenden Textliste ?
            {
                return;
            }

            // Captures this group's identity before any update, so UpdateHigherPrioAlarmReferences
            // can read the meta object again if _metaObject is null by then.
            Guid gdObject = Guid.Empty;
            int iProjectHandle = -1;
            if (_metaObject != null)
            {
                gdObject = _metaObject.ObjectGuid;
                iProjectHandle = _metaObject.ProjectHandle;
            }

            // jetzt sind wir soweit, dass wir die betroffene Zeile gefunden haben

            // der Wechsel eines ID-Eintrags wird abgearbeitet
            UpdateAlarmID(e);
            // der Wechsel eines ID-Eintrags hat ggf. auswirkung auf Referenzen von anderen Alarmen --> auch abarbeiten
            UpdateHigherPrioAlarmReferences(e, gdObject, iProjectHandle);
        }

        /// <summary>
        /// setzt, wenn es eine Änderung gab, die ursprüngliche.
        /// </summary>
        internal void SetChanged()
        {
            // Stores the modifiable object back with true, so changes made to this instance are
            // committed. Nothing happens when no modifiable object can be obtained.
            IMetaObject changeableMetaObject = GetChangeableObject();
            if (changeableMetaObject != null)
            {
                ((IObjectManager)APEnvironment.ObjectMgr).SetObject(changeableMetaObject, true, null);
            }
        }

        /// <summary>
        /// Returns _metaObject itself when it is already open for modification. Otherwise it
        /// requests a modifiable copy. Any exception from that request yields null, and every
        /// caller checks for null and skips its update.
        /// </summary>
        private IMetaObject GetChangeableObject()
        {
            IMetaObject changeableMetaObject = null;
            if (_metaObject != null)
            {
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    changeableMetaObject = _metaObject;
                }
                else
                {
                    try
                    {
                        changeableMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                    }
                    catch { }
                }
            }
            return changeableMetaObject;
        }

        /// <summary>
        /// Renames one alarm when the old text value is an alarm ID. Example: the old value "A1"
        /// and the new value "A2" make the alarm be removed under "A1", given ID "A2" and added
        /// under "A2". Its nonzero InternalID is kept, because after the removal no other alarm
        /// holds it.
        /// </summary>
        private void UpdateAlarmID(TextListRowChangedEventArgs e)
        {
            IAlarm alarm = GetAlarm(e.OldValue);
            if (alarm != null)
            {
                // erst möglich, wenn der alarmconfiguration In-Memory das Objekt bekommen hat.
                IMetaObject gmAlarmGroupObject = GetChangeableObject();
                if (gmAlarmGroupObject != null)
                {
                    // The lookup is repeated on the modifiable object's group, because changes
                    // must be made there rather than on this instance.
                    IAlarmGroupObject groupObject = (IAlarmGroupObject)gmAlarmGroupObject.Object;
                    alarm = groupObject.GetAlarm(e.OldValue); // das von der AlarmGroup selbst
                    if (alarm == null) // ein sinnvoller Fehlerzustand
                    {
                        // When the modifiable copy lacks the alarm, it is handed back with false
                        // instead of true and nothing is changed.
                        APEnvironment.ObjectMgr.SetObject(gmAlarmGroupObject, false, null);
                        return;
                    }
                    // Remove, then set the ID, then add: the hashtable key is the ID, so changing
                    // the ID while the alarm is stored would leave it under the old key.
                    groupObject.RemoveAlarm(alarm);
                    alarm.ID = e.NewValue;
                    groupObject.AddAlarm(alarm);
                    APEnvironment.ObjectMgr.SetObject(gmAlarmGroupObject, true, null);
                }
            }
        }
        /// <summary>
        /// Redirects every HigherPrioAlarm that names the old ID to the new ID. Candidates are
        /// found on this instance, and the writes go to the modifiable object, which is then stored
        /// with true.
        /// </summary>
        private void UpdateHigherPrioAlarmReferences(TextListRowChangedEventArgs e, Guid gdObject, int iProjectHandle)
        {
            IAlarm[] allAlarms = Alarms;
            if (allAlarms != null)
            {
                Dictionary<string, object> htAlarmsToUpdate = DetermineHigherPrioAlarms(e, allAlarms);
                if (0 < htAlarmsToUpdate.Count)
                {
                    // The meta object is read again only when the identity captured by the caller
                    // is complete.
                    if (_metaObject == null && gdObject != Guid.Empty && iProjectHandle != -1)
                    {
                        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject);
                    }

                    IMetaObject gmAlarmGroupObject = GetChangeableObject();
                    if (gmAlarmGroupObject != null)
                    {
                        IAlarmGroupObject groupObject = (IAlarmGroupObject)gmAlarmGroupObject.Object;
                        foreach (string stID in htAlarmsToUpdate.Keys)
                        {
                            groupObject.GetAlarm(stID).HigherPrioAlarm = e.NewValue;
                        }
                        APEnvironment.ObjectMgr.SetObject(gmAlarmGroupObject, true, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the IDs of the alarms whose HigherPrioAlarm equals the old value. The dictionary
        /// is used as a set, so its values are always null. The keys come from alarms of one group
        /// keyed by ID, so they are distinct.
        /// </summary>
        private static Dictionary<string, object> DetermineHigherPrioAlarms(
            TextListRowChangedEventArgs e,
            IAlarm[] allAlarms)
        {
            Dictionary<string, object> htAlarmsToUpdate = new Dictionary<string, object>();
            for (int i = 0; i < allAlarms.Length; ++i)
            {
                if (!string.IsNullOrEmpty(allAlarms[i].HigherPrioAlarm) && allAlarms[i].HigherPrioAlarm != null)
                {
                    if (e.OldValue.Equals(allAlarms[i].HigherPrioAlarm))
                    {
                        htAlarmsToUpdate.Add(allAlarms[i].ID, null); // merken, dass im weiteren für diese ein updaten notwendig ist, richtigerweise kommt hier nichts dran, auch bei Numerischen
                    }
                }
            }
            return htAlarmsToUpdate;
        }

        /// <summary>
        /// Linear scan over all alarms. AddAlarm uses it to detect a colliding internal ID without
        /// depending on the lazily built _htAlarmsByInternalID.
        /// </summary>
        private IAlarm FindAlarmByInternalID(uint id)
        {
            return
                Fun.Find<IAlarm>(
                    delegate(IAlarm alarm) { return alarm.InternalID == id; }, _htAlarms.Values.Cast<IAlarm>());
        }

        #region *** Properties ***
        /// <summary>
        /// Fixed namespace guid shared by every alarm group instance.
        /// </summary>
        public Guid Namespace
        {
            get
            {
                return Guids.ALARM_GROUP_NAMESPACE;
            }

        }

        /// <summary>
        /// Setting the reference does not clear the _textList cache. SetTextList sets both.
        /// </summary>
        internal NameGuidReference TextListReference
        {
            get
            {
                return _textListReference;
            }
            set
            {
                _textListReference = value;
            }
        }

        /// <summary>
        /// wird in Ganzzahl konvertiert
        /// </summary>
        public uint InternalID
        {
            get
            {
                return _uiID;
            }
            set
            {
                _uiID = value;
            }
        }

        public string Deactivation
        {
            get
            {
                return _stDeactivation;
            }
            set
            {
                _stDeactivation = value;
            }
        }

        /// <summary>
        /// Performanter als <see cref="Alarms"/>, wenn die Ergebnismenge in einer foreach-Schleife durchlaufen wird.
        /// Nicht schreibend verwenden!
        /// </summary>
        public IEnumerable<IAlarm> AlarmsFast
        {
            // Builds the list only when it is empty and the hashtable is not, then sorts it by
            // InternalID. For example, internal IDs 7, 2 and 5 come out as 2, 5, 7. The cached
            // list itself is returned, so any change through it would corrupt the cache.
            get
            {
                if (_lAlarms.Count == 0 && _htAlarms.Count > 0)
                {
                    int i = 0;
                    foreach (IAlarm alarm in _htAlarms.Values)
                    {
                        _lAlarms.Add(alarm);
                        i++;
                    }
                    _lAlarms.Sort(new AlarmComparer());
                }
                return _lAlarms;
            }
        }

        /// <summary>
        /// sortiert nach der aufsteigenden <see cref="IAlarm.InternalID" /> der <see cref="IAlarm" />.
        /// </summary>
        public IAlarm[] Alarms
        {
            get
            {
                // Copies the sorted cache into a new array, so callers may change the group while
                // iterating over the result.
                return AlarmsFast.ToArray();
            }
        }

        /// <summary>
        /// Hinzufügen eines Alarms
        /// </summary>
        /// <param name="alarm"></param>
        public void AddAlarm(IAlarm alarm)
        {
            // An alarm whose string ID is already present is ignored without any message.
            if (!_htAlarms.ContainsKey(alarm.ID))
            {
                // Assigns a new internal ID when the alarm has 0 or one already held by another
                // alarm. Example: adding an alarm with InternalID 2 while another alarm holds 2
                // draws numbers from the generator until one is held by no alarm. This path
                // requires the concrete Alarm type.
                if ((alarm.InternalID == 0 || FindAlarmByInternalID(alarm.InternalID) != null))
                {
                    Alarm a = alarm as Alarm;
                    System.Diagnostics.Debug.Assert(a != null, "Class AlarmGroupObject needs an instance of Alarm in method AddAlarm");
                    a.InternalID = (uint)_idGen.GetNext(true);
                    while (FindAlarmByInternalID(a.InternalID) != null) // sollte nie mehr als einmal passieren
                    {
                        a.InternalID = (uint)_idGen.GetNext(true);
                    }
                }
                // Registers the final internal ID with the generator, including an ID that was
                // kept unchanged, so the generator knows about it.
                _idGen.Use(alarm.InternalID);
                _htAlarms.Add(alarm.ID, alarm);
                // Every derived cache is brought in line with the new content: the sorted list is
                // dropped, an existing index gets the new entry, and the enum values are
                // recomputed.
                ClearAlarmsCache();
                if (_htAlarmsByInternalID != null)
                {
                    System.Diagnostics.Debug.Assert(!_htAlarmsByInternalID.ContainsKey(alarm.InternalID), "!_htAlarmsByInternalID.ContainsKey(alarm.InternalID)");
                    _htAlarmsByInternalID.Add(alarm.InternalID, alarm);
                }
                FillEnumValuesHashtable();
            }
        }

        /// <summary>
        /// Alarm enternen
        /// </summary>
        /// <param name="alarm"></param>
        public void RemoveAlarm(IAlarm alarm)
        {
            // Removal goes by string ID. After it, the enum values are recomputed, so alarms
            // sorted after the removed one move down by one. For example, with values 0, 1 and 2,
            // removing the alarm at 1 gives the last alarm the value 1.
            if (_htAlarms.ContainsKey(alarm.ID))
            {
                _htAlarms.Remove(alarm.ID);
                ClearAlarmsCache();
                if (_htAlarmsByInternalID != null)
                {
                    _htAlarmsByInternalID.Remove(alarm.InternalID);
                }
                FillEnumValuesHashtable();
            }
            else
            {
                // An unknown ID only triggers a debug assertion, and the group stays unchanged.
                System.Diagnostics.Debug.Assert(false, string.Format("Alarm with ID '{0}' not found in hashtable", alarm.ID));
            }
        }
        /// <summary>
        /// Alarm aus der <see cref="AlarmGroupObject" /> Objekt
        /// ansprechen
        /// </summary>
        /// <param name="stID"></param>
        /// <returns></returns>
        public IAlarm GetAlarm(string stID)
        {
            // Returns null for an unknown ID.
            IAlarm alarm = null;

            if (_htAlarms.ContainsKey(stID))
            {
                alarm = (IAlarm)_htAlarms[stID];
            }

            return alarm;
        }
        /// <summary>
        /// Alarm aus der <see cref="AlarmGroupObject" /> Objekt
        /// ansprechen
        /// </summary>
        /// <param name="uiID"></param>
        /// <returns></returns>
        public IAlarm GetAlarm(uint uiID)
        {
            // Builds the internal-ID index on first use from the sorted Alarms array. The indexer
            // assignment means that, with duplicate internal IDs, the alarm written last wins. An
            // absent ID returns null.
            if (_htAlarmsByInternalID == null)
            {
                _htAlarmsByInternalID = new Dictionary<uint, IAlarm>();
                IAlarm[] alarms = this.Alarms;
                if (alarms != null)
                {
                    for (int i = 0; i < alarms.Length; ++i)
                    {
                        _htAlarmsByInternalID[alarms[i].InternalID] = alarms[i];
                    }
                }
            }
            IAlarm alarm = null;
            _htAlarmsByInternalID.TryGetValue(uiID, out alarm);
            return alarm;
        }

        public ITextListObject TextList
        {
            get
            {
                // Drops a cached text list whose meta object has gone, so it is resolved again.
                if (_textList != null && _textList.MetaObject == null)
                {
                    _textList = null;
                }

                if (_textList == null && _textListReference != null)
                {
                    // Resolution requires _metaObject, because the project handle comes from it.
                    int nCurrProjectHandle = _metaObject.ProjectHandle;
                    // Resolves by guid first. On InvalidObjectGuidException it falls back to
                    // searching by name, and throws TextListNotFoundException when that also finds
                    // nothing. The stored reference is not updated with the object that was found.
                    try
                    {
                        //First try via Guid
                        IMetaObject textList = APEnvironment.ObjectMgr.GetObjectToRead(nCurrProjectHandle, _textListReference.Guid);
                        _textList = (ITextListObject)textList.Object;
                    }
                    catch (InvalidObjectGuidException)
                    {
                        //search text list by name
                        string textListName = _textListReference.Name;
                        IMetaObject textList = APEnvironment.ObjectMgrUtilities.FindObject(nCurrProjectHandle, typeof(ITextListObject), textListName);
                        if (textList == null)
                        {
                            throw new TextListNotFoundException(textListName);
                        }
                        _textList = (ITextListObject)textList.Object;
                    }
                }

                return _textList;
            }
            // Replaces only the cache; the persisted reference is unchanged.
            set
            {
                _textList = value;
            }
        }

        /// <summary>
        /// if the stored reference doesn't match the currently configured alarm storage
        /// the getter throws a AlarmStorageNotFoundException
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <returns></returns>
        public IAlarmStorageObject GetAlarmStorage(int iProjectHandle)
        {
            // Resolves when nothing is cached but a reference exists, or when the cached storage
            // has lost its meta object. The same guid-then-name lookup as in TextList applies,
            // with AlarmStorageNotFoundException when both fail.
            if (_alarmStorage == null && _alarmStorageReference != null ||
                _alarmStorage != null && _alarmStorage.MetaObject == null)
            {
                try
                {
                    //First try via Guid
                    IMetaObject alarmStorageObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, _alarmStorageReference.Guid);
                    _alarmStorage = (IAlarmStorageObject)alarmStorageObject.Object;
                }
                catch (InvalidObjectGuidException)
                {
                    string alarmStorageName = _alarmStorageReference.Name;
                    IMetaObject alarmStorageObject = APEnvironment.ObjectMgrUtilities.FindObject(
                        iProjectHandle, typeof(IAlarmStorageObject), alarmStorageName);
                    if (alarmStorageObject == null)
                    {
                        throw new AlarmStorageNotFoundException(alarmStorageName);
                    }
                    _alarmStorage = (IAlarmStorageObject)alarmStorageObject.Object;
                }
            }

            return _alarmStorage;
        }

        /// <summary>
        /// sets and stores a reference with the id and name of the specified alarm storage object
        /// </summary>
        /// <param name="value"></param>
        public void SetAlarmStorage(IAlarmStorageObject value)
        {
            // A non-null value must have a MetaObject, because the reference is built from its
            // guid and name. Null clears both the cache and the reference.
            _alarmStorage = value;
            if (value == null)
            {
                _alarmStorageReference = null;
            }
            else
            {
                _alarmStorageReference = new NameGuidReference(_alarmStorage.MetaObject.ObjectGuid, _alarmStorage.MetaObject.Name);
            }
        }
        #endregion

        #region IAlarmGroupObject4 Member

        /// <summary>
        /// The reference is built before any field is assigned, so a null argument throws before
        /// the group changes.
        /// </summary>
        public void SetTextList(ITextListObject textListObject)
        {
            NameGuidReference newTextListRef = new NameGuidReference(textListObject.MetaObject.ObjectGuid, textListObject.MetaObject.Name);
            _textList = textListObject;
            this.TextListReference = newTextListRef;
        }
        /// <summary>
        /// Passes a new empty list, which the code generator may fill while producing the model.
        /// </summary>
        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            return DoGetLanguageModel(codeTables);
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// The language model is produced without an external context.
        /// </summary>
        public bool NeedsContextForLanguageModelProvision
        {
            get { return false; }
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// Passing null tables tells the generator that no code tables are collected.
        /// </summary>
        public string GetLanguageModel()
        {
            return DoGetLanguageModel(null);
        }

        #endregion

        /// <summary>
        /// Gibt das Sprachmodell (deklarativer Teil) in einem
        /// "ST-Program-Block" {nobp}...{noinit} zurück.
        /// Vor dem Sprachmodell ist noch das {messageguid}-Pragma enthalten
        /// </summary>
        /// <param name="codeTables">Tabellen, die bei der Codeerzeugung gefüllt werden, oder null.</param>
        /// <returns>Das Sprachmodell.</returns>
        private string DoGetLanguageModel(List<List<string>> codeTables)
        {
            #region gesteuerte Visus informieren
            // Notifies listeners before generation. This requires _metaObject to be set.
            EventListener.CheckVisuRelevantAlarmObjectChanged(GetType(), _metaObject.ProjectHandle, _metaObject.ObjectGuid, _metaObject.ObjectGuid);
            #endregion



            // The generator reads the alarms and settings from this group instance.
            CodeGeneration.AlarmGroupSTCodeGenerator codeGen =
                new CodeGeneration.AlarmGroupSTCodeGenerator(this);

            return codeGen.GetLanguageModel(codeTables);
        }

        /// <summary>
        /// Groups the alarms by internal ID. Any list longer than one reveals an ID shared by
        /// several alarms.
        /// </summary>
        private Dictionary<uint, List<IAlarm>> FillDictInternalId2AlarmsUsingThatId()
        { 
            Dictionary<uint, List<IAlarm>> id2Alarms = new Dictionary<uint, List<IAlarm>>();
             foreach(IAlarm alarm in _htAlarms.Values)
             {
                 List<IAlarm> alarms;
                 if(!id2Alarms.TryGetValue(alarm.InternalID, out alarms))
                 {
                     alarms = new List<IAlarm>();
                     id2Alarms.Add(alarm.InternalID, alarms);
                 }
                 alarms.Add(alarm);
             }
            return id2Alarms;
        }
        /// <summary>
        /// True when at least two alarms share an internal ID.
        /// </summary>
        internal bool ContainsAmbigousAlarmIDs()
        {
            foreach (KeyValuePair<uint, List<IAlarm>> kvp in FillDictInternalId2AlarmsUsingThatId())
            {
                if(kvp.Value.Count >1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <returns>true, wenn ein Alarm die interne ID 0 hat.</returns>
        internal bool ContainsAlarmID0()
        {
            // Stops at the first alarm with internal ID 0.
            bool alarmId0Used = false;
            foreach (IAlarm i in _htAlarms.Values)
            {
                alarmId0Used = (i.InternalID == 0);
                if (alarmId0Used)
                {
                    break;
                }
            }
            return alarmId0Used;
        }

        /// <summary>
        /// Keeps the internal ID of the first alarm in each duplicate group and numbers the others
        /// upward from the current maximum. Example: IDs 1, 3, 3 and 3 give a maximum of 3, and the
        /// second and third alarms holding 3 become 4 and 5. Which alarm counts as first follows
        /// the hashtable enumeration order.
        /// </summary>
        internal bool DistributeInternalAlarmIDs()
        {
            Dictionary<uint, List<IAlarm>> id2Alarms = FillDictInternalId2AlarmsUsingThatId();

            #region determine maxID
            // Folds the keys with Math.Max to find the highest internal ID in use.
            uint maxID = Fun.Foldl1<uint>(id2Alarms.Keys, Math.Max);
            #endregion

            bool alarmIdsChanged = false;
            foreach (KeyValuePair<uint, List<IAlarm>> kvp in id2Alarms)
            {
                if (kvp.Value.Count > 1)
                {
                    alarmIdsChanged = true;
                    // für alle alarms ausser dem ersten, die ID-bearbeiten.
                    for (int i = 1; i < kvp.Value.Count; ++i)
                    {
                        Alarm alarm = kvp.Value[i] as Alarm;
                        System.Diagnostics.Debug.Assert(alarm != null, "Class AlarmGroupObject needs an instance of Alarm in method DistributeInternalAlarmIDs");
                        alarm.InternalID = ++maxID;
                    }
                    // The index is dropped so it is rebuilt with the new numbers on the next
                    // lookup.
                    _htAlarmsByInternalID = null; // und neu rechnen lassen
                }
            }
            ClearAlarmsCache();
            // Registers the highest number assigned with the generator.
            _idGen.Use(maxID);
            return alarmIdsChanged;
        }

        /// <returns>true, wenn mindestens eine interne ID 0 ersetzt wurde.</returns>
        internal bool EliminateInternalAlarmIDs0()
        {
            bool alarmIdsChanged = false;
            // Numbers are drawn from the generator without checking them against the numbers
            // already stored. _htAlarmsByInternalID is reset afterwards and rebuilt on the next lookup.
            foreach (IAlarm i in _htAlarms.Values)
            {
                if (i.InternalID == 0)
                {
                    Alarm alarm = i as Alarm;
                    // Only concrete Alarm instances can take a new internal ID; others keep 0.
                    if (alarm != null)
                    {
                        alarmIdsChanged = true;
                        alarm.InternalID = (uint)_idGen.GetNext(true);
                    }
                }
            }
            ClearAlarmsCache();
            _htAlarmsByInternalID = null;
            return alarmIdsChanged;
        }

        /// <summary>
        /// Forwards the release to each alarm that is a concrete Alarm, in internal ID order.
        /// </summary>
        internal void ReleaseAlarmClassReferences(int nProjectHandle)
        {
            IAlarm[] allAlarms = this.Alarms;
            if (allAlarms != null)
            {
                for (int i = 0; i < allAlarms.Length; ++i)
                {
                    Alarm alarm = allAlarms[i] as Alarm;
                    if (alarm != null)
                    {
                        alarm.ReleaseAlarmClassReference(nProjectHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the persisted code generation data to the generator.
        /// </summary>
        internal CodeGeneration.AlarmGroupLanguageModelData LanguageModelData
        {
            get
            {
                return this._alarmGroupLanguageModelData;
            }
        }

        /// <summary>
        /// The doubled braces in the format string produce literal braces, giving a line like
        /// {nobp}{messageguid '&lt;guid&gt;'} followed by a newline. Guid.Empty is used when no
        /// meta object is set.
        /// </summary>
        internal string MessageGuidPragma
        {
            get
            {
                Guid gdMessageGuid = Guid.Empty;
                if (_metaObject != null)
                {
                    gdMessageGuid = _metaObject.ObjectGuid;
                }
                return string.Format("{{nobp}}{{messageguid '{0}'}}\n", gdMessageGuid);
            }
        }

        #region Suchen / Ersetzen

        /// <summary>
        /// Row identifiers are the hash codes of the alarm IDs, so the matching key is found by
        /// hashing every key. When none matches, the raw number is formatted instead.
        /// </summary>
        protected override string RowIdentifierToString(
            int iRowIdentifier,
            EmbeddedSubelement subElement)
        {
            foreach (string stID in _htAlarms.Keys)
            {
                if (iRowIdentifier == stID.GetHashCode())
                {
                    return string.Format(Strings.PositionTextID_Text, stID);
                }
            }
            return string.Format(Strings.PositionTextID_Text, iRowIdentifier);
        }

        #region PELTELOR.ElreVia.Core.Objects.ISupportsSearchReplace Member
        /// <summary>
        /// Position and length are ignored, and the blocks for the whole group are returned.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return this.GetSearchableTextBlocks();
        }
        #endregion

        #region PELTELOR.ElreVia.Core.Objects.IFindReplaceObject Member

        /// <summary>
        /// Builds one searchable block per nonempty text: first the group deactivation, then, for
        /// each alarm in internal ID order, the ID, deactivation, minimum pending time and both
        /// latch variables. Each block position combines the alarm list subelement, the row hash
        /// and the column index. The observation type supplies its own blocks.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            List<SearchableTextBlock> listSTB = new List<SearchableTextBlock>();

            if (!string.IsNullOrEmpty(_stDeactivation))
            {
                //{EditorPosition(0..7) = Spalte,
                //EditorPosition(8..11) = EmbeddedSubelement,
                //EditorPosition(24..55) = iRowIdentifier}
                AddSearchableTextBlock(listSTB, _stDeactivation, EditorPosition.AlarmGroupDeactivation);
            }

            IAlarm[] alarms = Alarms;
            if (alarms != null && alarms.Length > 0)
            {
                for (int i = 0; i < alarms.Length; ++i)
                {
                    // Uses the same hash that DetermineAlarm and RowIdentifierToString match
                    // against to find the alarm again.
                    int iRowIdentifier = alarms[i].ID.GetHashCode();
                    int columnIndex = 0;
                    EditorPosition columnIndexPosition = EditorPosition.StringConstantOrText;

                    if (!string.IsNullOrEmpty(alarms[i].ID))
                    {
                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.ID);

                        //{EditorPosition(0..7) = Spalte,
                        //EditorPosition(8..11) = EmbeddedSubelement,
                        //EditorPosition(24..55) = iRowIdentifier}
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);
                        AddSearchableTextBlock(listSTB, alarms[i].ID, columnIndexPosition);
                    }

                    if (!string.IsNullOrEmpty(alarms[i].Deactivation))
                    {
                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);

                        // start Of String + offset in the StringConstantOrText
                        //EditorPosition(0..7) = Spalte,
                        //EditorPosition(8..11) = EmbeddedSubelement,
                        //EditorPosition(24..55) = iRowIdentifier}
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);

                        AddSearchableTextBlock(listSTB, alarms[i].Deactivation, columnIndexPosition);
                    }

                    if (!string.IsNullOrEmpty(alarms[i].MinPendingTime))
                    {
                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.MinPendingTime);

                        // start Of String + offset in the StringConstantOrText
                        //EditorPosition(0..7) = Spalte,
                        //EditorPosition(8..11) = EmbeddedSubelement,
                        //EditorPosition(24..55) = iRowIdentifier}
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);

                        AddSearchableTextBlock(listSTB, alarms[i].MinPendingTime, columnIndexPosition);
                    }

                    if (!string.IsNullOrEmpty(alarms[i].LatchVariable1))
                    {
                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);

                        // start Of String + offset in the StringConstantOrText
                        //EditorPosition(0..7) = Spalte,
                        //EditorPosition(8..11) = EmbeddedSubelement,
                        //EditorPosition(24..55) = iRowIdentifier}
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);

                        AddSearchableTextBlock(listSTB, alarms[i].LatchVariable1, columnIndexPosition);
                    }

                    if (!string.IsNullOrEmpty(alarms[i].LatchVariable2))
                    {
                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

                        // start Of String + offset in the StringConstantOrText
                        //EditorPosition(0..7) = Spalte,
                        //EditorPosition(8..11) = EmbeddedSubelement,
                        //EditorPosition(24..55) = iRowIdentifier}
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);

                        AddSearchableTextBlock(listSTB, alarms[i].LatchVariable2, columnIndexPosition);
                    }

                    // The observation type receives the position of its column and builds its own
                    // blocks from it.
                    if (alarms[i].ObservationType != null)
                    {
                        // unterobjekt

                        columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.ObservationType);
                        columnIndexPosition =
                            ((IEditorPositionCalculator)CodeGeneration.Utils.EditorPositionCalculator).CalculateEditorPosition(
                            EmbeddedSubelement.AlarmList, iRowIdentifier, (byte)columnIndex);

                        SearchableTextBlock[] subObStbs =
                            alarms[i].ObservationType.GetSearchableTextBlocks(columnIndexPosition);
                        if (subObStbs != null && subObStbs.Length > 0)
                        {
                            listSTB.AddRange(subObStbs);
                        }
                    }
                }
            }
            return listSTB.ToArray();
        }

        /// <summary>
        /// Delegates to the inherited Replace2.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            this.Replace2(nPosition, nLength, stReplacement);
        }

        #endregion

        #region IUpdateableGuids Member
        /// <summary>
        /// Replaces the code generation data with a new empty instance.
        /// </summary>
        public void UpdateGuids()
        {
            _alarmGroupLanguageModelData = new CodeGeneration.AlarmGroupLanguageModelData();
        }
        #endregion

        #region ISupportsRefactoringRenameOperation
        /// <summary>
        /// post-object rename
        /// (die aktuellen Rename und Remove-Operationen sind nur im Property-Editor zulässig)
        /// diese Methode wird durch die virtuelle Basis-Methode aufgerufen.
        /// </summary>
        public bool Rename(
            IRefactoringRenameOperation renameOperation,
            _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
        {
            // Masks the position with 0xFF to keep its lowest byte. Only the group deactivation
            // text is renamed; every other position returns false.
            bool bSuccess = false;
            EditorPosition position =
                (EditorPosition)(node.Position & 0xFFL);

            if (EditorPosition.AlarmGroupDeactivation == position)
            {
                _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Rename with a column index is not handled here.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }
        #endregion

        #region ISupportsRefactoringRemoveOperation
        /// <summary>
        /// Führt beim Löschen die Standard-Refactoring-Operation für die Deaktivierung aus.
        /// </summary>
        /// <param name="refactoringHelper3"></param>
        /// <param name="refactoringEvent"></param>
        /// <param name="crossReferences"></param>
        /// <param name="objectGuid"></param>
        /// <param name="node"></param>
        /// <param name="bDeleteObject">out Parameter, immer false</param>
        /// <returns></returns>
        public bool Remove(
            IRefactoringHelper3 refactoringHelper3,
            RefactoringExecutionPerformerEventArgs refactoringEvent,
            ICrossRefCollection crossReferences,
            Guid objectGuid,
            _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node,
            out bool bDeleteObject)
        {
            // The group itself is never deleted; only the deactivation text is refactored.
            bDeleteObject = false;
            return this.Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        /// <summary>
        /// Methode die beim Refactoren aufgerufen wird
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3,
            RefactoringExecutionPerformerEventArgs refactoringEvent,
            ICrossRefCollection crossReferences,
            Guid objectGuid,
            ICrossReferenceNode node)
        {
            // Only a nonempty deactivation text is offered to the standard operation. It is passed
            // by ref so the helper can rewrite the field in place, and the helper's result is
            // returned.
            if (string.IsNullOrEmpty(_stDeactivation) == false)
            {
                if (refactoringHelper3.PerformStandardOperationForTextSnippet(
                    refactoringEvent,
                    crossReferences,
                    objectGuid,
                    node.Position,
                    ref _stDeactivation))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region IHasExpression
        /// <summary>
        /// Collects the group deactivation first, then the expressions of every alarm that
        /// implements IHasExpression, in internal ID order.
        /// </summary>
        public ICollection<string> DetermineExpressions()
        {
            List<string> expressions = new List<string>();

            // globale Deaktivierung
            if (!string.IsNullOrEmpty(_stDeactivation))
            {
                expressions.Add(this._stDeactivation);
            }

            // alle alarmspezifischen Informationen
            IAlarm[] alarms = Alarms;
            if (alarms != null && alarms.Length > 0)
            {
                for (int i = 0; i < alarms.Length; ++i)
                {
                    IHasExpression hasExpression = alarms[i] as IHasExpression;
                    if (hasExpression != null)
                    {
                        expressions.AddRange(hasExpression.DetermineExpressions());
                    }
                }
            }

            return expressions;
        }
        #endregion

        #region *** Base-overrides ***

        /// <summary>
        /// Only the group deactivation has content at this level; any other position yields an
        /// empty string.
        /// </summary>
        protected override string GetContentString(EditorPosition position)
        {
            if (EditorPosition.AlarmGroupDeactivation == position)
            {
                return _stDeactivation;
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps the row hash and column to an alarm and a property, and returns that property's
        /// text. For the observation type, the position is passed on to that object.
        /// </summary>
        protected override string GetContentString(
            EmbeddedSubelement subElement,
            int iRowIdentifier,
            byte byCol,
            EditorPosition position)
        {
            string message = string.Empty;

            if (EmbeddedSubelement.AlarmList == subElement)
            {
                IAlarm alarm = null;
                switch (DetermineAlarm(iRowIdentifier, byCol, out alarm))
                {
                    case AlarmProperty.ID:
                        message = alarm.ID;
                        break;
                    case AlarmProperty.Deactivation:
                        message = alarm.Deactivation;
                        break;
                    case AlarmProperty.MinPendingTime:
                        message = alarm.MinPendingTime;
                        break;
                    case AlarmProperty.LatchVariable1:
                        message = alarm.LatchVariable1;
                        break;
                    case AlarmProperty.LatchVariable2:
                        message = alarm.LatchVariable2;
                        break;
                    case AlarmProperty.ObservationType:
                        if (alarm.ObservationType != null)
                        {
                            message = alarm.ObservationType.GetContentString(position);
                        }
                        break;
                }
            }
            return message;
        }

        /// <summary>
        /// Only the deactivation text is edited, at the given offset and length; the method always
        /// returns null.
        /// </summary>
        protected override IMessage Replace(
            long nPosition,
            EditorPosition position,
            short nPositionOffset,
            int nLength,
            string stReplacement)
        {
            if (EditorPosition.AlarmGroupDeactivation == position)
            {
                AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
            }

            return null;
        }

        /// <summary>
        /// Locates the alarm by row hash and column, and lets it apply the replacement with this
        /// group's meta object. The method returns null when no alarm matches.
        /// </summary>
        protected override IMessage Replace(
            long nPosition,
            EmbeddedSubelement subElement,
            int iRowIdentifier,
            byte byCol,
            EditorPosition position,
            short nPositionOffset,
            int nLength,
            string stReplacement)
        {
            if (EmbeddedSubelement.AlarmList == subElement)
            {
                IAlarm alarm = null;
                AlarmProperty propertyId = DetermineAlarm(iRowIdentifier, byCol, out alarm);
                if (alarm != null)
                {
                    return alarm.Replace(
                        propertyId, nPosition, position, nPositionOffset, nLength, stReplacement, _metaObject);
                }
            }

            return null;
        }

        #endregion

        #endregion

        /// <summary>
        /// Creates and fills the map on first use. An alarm's value is its position in internal ID
        /// order, so IDs 4, 9 and 12 map to 0, 1 and 2. An unknown alarm also yields 0.
        /// </summary>
        public long GetEnumValue(IAlarm alarm)
        {
            if (_htEnumValuesByAlarms == null)
            {
                _htEnumValuesByAlarms = new Dictionary<IAlarm, long>();
                FillEnumValuesHashtable();
            }

            long enumValue = 0;
            _htEnumValuesByAlarms.TryGetValue(alarm, out enumValue);

            return enumValue;
        }

        /// <summary>
        /// Refills only a map that already exists. AddAlarm and RemoveAlarm call this, but nothing
        /// is built until GetEnumValue has asked for it.
        /// </summary>
        private void FillEnumValuesHashtable()
        {
            if (_htEnumValuesByAlarms != null)
            {
                _htEnumValuesByAlarms.Clear();
                IAlarm[] allAlarms = Alarms;
                if (allAlarms != null)
                {
                    for (int enumValue = 0; enumValue < allAlarms.Length; ++enumValue)
                    {
                        _htEnumValuesByAlarms.Add(allAlarms[enumValue], enumValue);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first alarm whose ID hash equals the row identifier. The property is taken
        /// from the column only when an alarm was found; otherwise the result is property 0 and
        /// alarm is null.
        /// </summary>
        private AlarmProperty DetermineAlarm(int iRowIdentifier, byte byCol, out IAlarm alarm)
        {
            AlarmProperty retVal = (AlarmProperty)0;
            alarm = null;
            foreach (string stAlarmID in this._htAlarms.Keys)
            {
                if (iRowIdentifier == stAlarmID.GetHashCode())
                {
                    alarm = (IAlarm)this._htAlarms[stAlarmID];
                    break;
                }
            }

            if (alarm != null)
            {
                retVal = APEnvironment.AlarmTableColumns.GetProperty(byCol);
            }

            return retVal;
        }

        /// <summary>
        /// Orders alarms by ascending InternalID. AlarmsFast uses it for the cached list.
        /// </summary>
        private class AlarmComparer : IComparer<IAlarm>
        {
            #region IComparer<IAlarm> Members

            public int Compare(IAlarm x, IAlarm y)
            {
                return x.InternalID.CompareTo(y.InternalID);
            }

            #endregion
        }

        /// <summary>
        /// Implements each IUniqueIdGenerator member explicitly by forwarding it to the
        /// DefaultUniqueIdGenerator base.
        /// </summary>
        class AlarmIdGenerator :
            DefaultUniqueIdGenerator,
            _3S.ElreVia.Core.Objects.IUniqueIdGenerator
        {
            #region IUniqueIdGenerator Members

            void _3S.ElreVia.Core.Objects.IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }
            long _3S.ElreVia.Core.Objects.IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            void _3S.ElreVia.Core.Objects.IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            bool _3S.ElreVia.Core.Objects.IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            void _3S.ElreVia.Core.Objects.IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }

            string _3S.ElreVia.Core.Objects.IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
            #endregion
        }
    }
}
