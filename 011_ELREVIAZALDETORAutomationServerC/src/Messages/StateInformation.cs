/*
 * Holds a PLC's status as single TimedInfo fields plus two TimedInfoSet collections, and records
 * in Dirty whether any of them changed in a way that counts. Every property setter goes through a
 * ChangeCheckDirty overload or TimedInfoSet.Update, so Dirty is set only on a real change, and the
 * sets report their own changes back through the parent's SetDirty. A TimedInfo whose text is
 * unchanged and whose time moved by less than UpdateHysteresis is stored without marking dirty.
 * Nothing here clears Dirty except ResetDirty, and Dirty is excluded from JSON.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public class StateInformation
    {
            
        /// <summary>
        /// Threshold for the TimedInfo overload of ChangeCheckDirty: with equal text, 10:00:00 to
        /// 10:00:59 stays clean, while 10:00:00 to 10:01:00 sets Dirty because the absolute
        /// difference reaches one minute.
        /// </summary>
        public static readonly TimeSpan UpdateHysteresis = TimeSpan.FromMinutes(1);

        [JsonIgnore]
        public bool Dirty { get; private set; }

        /// <summary>
        /// Sorted set of TimedInfo, ordered by time and then text through TimedInfo.CompareTo. The
        /// inner SortedSet is created only on the first Add, so members check Count (which reads 0
        /// while it is null) before touching it. Any change to the contents calls the parent's
        /// SetDirty.
        /// </summary>
        public class TimedInfoSet : ICollection<TimedInfo>, IReadOnlyCollection<TimedInfo>
        {
            private SortedSet<TimedInfo> _underlying;
            private readonly StateInformation _parent;
            public TimedInfoSet(StateInformation parent)
            {
                _parent = parent;
                _underlying = null;
            }

            public TimedInfoSet Update(TimedInfoSet other)
            {
                // Makes this set match other; when other has never held an item, its null inner
                // set is replaced by the shared empty array, which clears this set.
                return Update(other._underlying ?? Empty, ti => ti);
            }


            /// <summary>
            /// Brings this set in line with newData and returns this same instance. Empty input
            /// clears the set; otherwise items missing from the converted data are dropped, then
            /// each converted item is added. Example: {A,B} updated with {B,C} intersects to {B},
            /// so the count falls from 2 to 1 and Dirty is set; adding B changes nothing and adding
            /// C sets Dirty again, giving {B,C}. The convert function runs twice per item, once for
            /// the intersection and once for the adds.
            /// </summary>
            public TimedInfoSet Update<TData>(IReadOnlyCollection<TData> newData, Func<TData, TimedInfo> convert)
            {
                if (newData.Count == 0)
                {
                    Clear();
                }
                else
                {
                    if (Count > 0)
                    {
                        // IntersectWith does not report removals, so the count before and after is
                        // compared to detect them.
                        var originalCount = Count;
                        _underlying.IntersectWith(newData.Select(convert));
                        if (originalCount != Count)
                            _parent.SetDirty();
                    }

                    foreach (var convertData in newData)
                    {
                        Add(convert(convertData));
                    }  
                }

                return this;
            }

            public IEnumerator<TimedInfo> GetEnumerator()
            {
                // Falls back to the empty array's enumerator while no inner set exists.
                return _underlying?.GetEnumerator() ?? Empty.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Add(TimedInfo item)
            {
                if(_underlying == null)
                    _underlying = new SortedSet<TimedInfo>();
                // SortedSet.Add returns false for an item whose CompareTo gives zero, so re-adding
                // an equal TimedInfo leaves Dirty untouched.
                if(_underlying.Add(item))
                    _parent.SetDirty();
            }

            public void Clear()
            {
                // An empty set returns without marking dirty, which also skips the null inner set.
                if (Count == 0)
                    return;
                _parent.SetDirty();
                _underlying.Clear();
            }

            public bool Contains(TimedInfo item)
            {
                if (Count == 0)
                    return false;
                return _underlying.Contains(item);
            }

            public void CopyTo(TimedInfo[] array, int arrayIndex)
            {
                // With no items nothing is copied, so the array and index are not checked in that
                // case.
                if (Count > 0)
                    _underlying.CopyTo(array, arrayIndex);
            }

            public bool Remove(TimedInfo item)
            {
                if (Count == 0)
                    return false;
                return _underlying.Remove(item);
            }

            public int Count => _underlying?.Count ?? 0;
            public bool IsReadOnly => false;
            /// <summary>
            /// Shared zero-length array used in place of the missing inner set for enumeration and
            /// Update.
            /// </summary>
            private static readonly IReadOnlyCollection<TimedInfo> Empty = new TimedInfo[0];
        }
        
        /// <summary>
        /// Set by the setters and by TimedInfoSet changes; stays true until ResetDirty is called.
        /// </summary>
        public void SetDirty() => Dirty = true;

        public void ResetDirty() => Dirty = false;

        /// <summary>
        /// Reference-type overload: on equality, including both null, the old instance is kept and
        /// Dirty is untouched; otherwise Dirty is set and the new value stored.
        /// </summary>
        private void ChangeCheckDirty<T>(ref T member, T newValue)
            where T : class, IEquatable<T>
        {
            if (AreEqualMayBeNull(member, newValue))
                return;
            SetDirty();
            member = newValue;
        }

        /// <summary>
        /// Stores the new value every time but sets Dirty only when the text differs or the time
        /// moved by at least UpdateHysteresis in either direction, so the stored timestamp can
        /// advance quietly within the window.
        /// </summary>
        private void ChangeCheckDirty(ref TimedInfo member, TimedInfo newValue)
        {
            if (member.Information != newValue.Information ||
                (member.Time - newValue.Time).Duration() >= UpdateHysteresis)
            {
                SetDirty();
            }

            member = newValue;
        }
        
        /// <summary>
        /// Same reference (also both null) counts as equal, exactly one null as unequal, and
        /// otherwise IEquatable&lt;T&gt;.Equals decides.
        /// </summary>
        public static bool AreEqualMayBeNull<T>(T member, T newValue)
            where T : class, IEquatable<T>
        {
            if (ReferenceEquals(member, newValue))
                return true;
            if (member == null || newValue == null)
                return false;
            return member.Equals(newValue);
        }
        
        /// <summary>
        /// The two sets are created in the constructor; the TimedInfo fields start at their default
        /// value, which equals TimedInfo.Empty.
        /// </summary>
        private TimedInfoSet _activeDebugConnections;
        private DebugSession _debugSession;
        private TimedInfo _parametersToWrite;
        private TimedInfo _varListsSummary;
        private TimedInfo _varListsToDelete;
        private TimedInfo _varListsToDefine;
        private TimedInfo _appSyncError;
        private TimedInfo _appsSyncSummary;
        private TimedInfo _appsToStart;
        private TimedInfo _appsToDelete;
        private TimedInfo _appsToDeploy;
        private TimedInfo _appsToUpdate;
        private TimedInfoSet _connectionConfigErrors;
        private TimedInfo _lastError;
        private TimedInfo _connection;
        private TimedInfo _analzyerVarListInfo;

        public StateInformation()
        {
            // Both sets get this instance as parent so their changes reach this object's Dirty
            // flag.
            _activeDebugConnections = new TimedInfoSet(this);
            _connectionConfigErrors = new TimedInfoSet(this);
        }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves this and each TimedInfo property below out of the
        /// JSON when it equals its type's default, null or TimedInfo.Empty.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DebugSession DebugSession
        {
            get { return _debugSession; }
            set { ChangeCheckDirty(ref _debugSession, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo Connection
        {
            get { return _connection; }
            set { ChangeCheckDirty(ref _connection, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo LastError
        {
            get { return _lastError; }
            set { ChangeCheckDirty(ref _lastError, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppsToUpdate
        {
            get { return _appsToUpdate; }
            set { ChangeCheckDirty(ref _appsToUpdate, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppsToDeploy
        {
            get { return _appsToDeploy; }
            set { ChangeCheckDirty(ref _appsToDeploy, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppsToDelete
        {
            get { return _appsToDelete; }
            set { ChangeCheckDirty(ref _appsToDelete, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppsToStart
        {
            get { return _appsToStart; }
            set { ChangeCheckDirty(ref _appsToStart, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppsSyncSummary
        {
            get { return _appsSyncSummary; }
            set { ChangeCheckDirty(ref _appsSyncSummary, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AppSyncError
        {
            get { return _appSyncError; }
            set { ChangeCheckDirty(ref _appSyncError, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo VarListsToDefine
        {
            get { return _varListsToDefine; }
            set { ChangeCheckDirty(ref _varListsToDefine, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo VarListsToDelete
        {
            get { return _varListsToDelete; }
            set { ChangeCheckDirty(ref _varListsToDelete, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo VarListsSummary
        {
            get { return _varListsSummary; }
            set { ChangeCheckDirty(ref _varListsSummary, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo ParametersToWrite
        {
            get { return _parametersToWrite; }
            set { ChangeCheckDirty(ref _parametersToWrite, value); }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public TimedInfo AnalyzerVarListInfo
        {
            get { return _analzyerVarListInfo; }
            set { ChangeCheckDirty(ref _analzyerVarListInfo, value); }
        }

        public TimedInfoSet ConnectionConfigErrors
        {
            get { return _connectionConfigErrors; }
            // Merges the incoming set into the existing instance through Update instead of
            // replacing it, so the parent link stays and changes mark Dirty.
            set { _connectionConfigErrors = _connectionConfigErrors.Update(value); }
        }

        public TimedInfoSet ActiveDebugConnections
        {
            get { return _activeDebugConnections; }
            set { _activeDebugConnections = _activeDebugConnections.Update(value); }
        }
    }
}
