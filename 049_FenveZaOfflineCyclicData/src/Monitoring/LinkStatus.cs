/*
 * Decodes a link's integer status word into thirteen flags, one per bit 0 to 12, and tracks a
 * late-data counter between calls. Apart from the public LateDataCounterIncremented setter, only
 * Update changes state; each private setter raises PropertyChanged just when its value really
 * changes, and every such event is followed by one for IsDesired. IsDesired compares the flags
 * with fixed Desired values, choosing which flags matter from the sync and transmit choice fixed
 * at construction. A null word puts every flag in its undesired state, which the constructor uses
 * so a new instance starts as not desired.
 */
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    public class LinkStatus : INotifyPropertyChanged
    {
        private bool _running;
        private bool _timeout;
        private bool _dataLate;
        private bool _syncLost;
        private bool _receiverLost;
        private bool _receiverAddressChanged;
        private bool _newData;
        private bool _dataEarly;
        private bool _reSync;
        private bool _processAt;
        private bool _restart;
        private bool _networkDown;
        private bool _systemSyncLost;
        private bool _isSync;
        private bool _isTransmit;

        /// <summary>
        /// Starts at 0 and keeps the last non-null word; an Update with a null word leaves it
        /// untouched.
        /// </summary>
        private int _raw;
        /// <summary>
        /// Stays null until RawValue first changes; the first change away from 0 stores 0 here.
        /// </summary>
        private int? _previousRaw;

        /// <summary>
        /// The constructor's Update(null, null) sets this to 0 and later calls only ever assign a
        /// non-null value, so the comparison in Update never meets null here.
        /// </summary>
        private uint? _lateDataCounter;
        private bool? _lateDataCounterIncremented;

        /// <summary>
        /// Both are fixed by the constructor, raise no change events and choose which flags
        /// IsDesired compares.
        /// </summary>
        public bool IsTransmit => _isTransmit;

        public bool IsSync => _isSync;

        public bool Running
        {
            get { return _running; }
            private set
            {
                // The equality check keeps repeated identical words from raising events; every
                // flag setter below follows the same pattern.
                if (_running != value)
                {
                    _running = value;
                    OnPropertyChanged("Running");
                }
            }
        }

        public bool Timeout
        {
            get { return _timeout; }
            private set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    OnPropertyChanged("Timeout");
                }
            }
        }

        public bool DataLate
        {
            get { return _dataLate; }
            private set
            {
                if (_dataLate != value)
                {
                    _dataLate = value;
                    OnPropertyChanged("DataLate");
                }
            }
        }

        public bool SyncLost
        {
            get { return _syncLost; }
            private set
            {
                if (_syncLost != value)
                {
                    _syncLost = value;
                    OnPropertyChanged("SyncLost");
                }
            }
        }

        public bool ReceiverLost
        {
            get { return _receiverLost; }
            private set
            {
                if (_receiverLost != value)
                {
                    _receiverLost = value;
                    OnPropertyChanged("ReceiverLost");
                }
            }
        }

        public bool ReceiverAddressChanged
        {
            get { return _receiverAddressChanged; }
            private set
            {
                if (_receiverAddressChanged != value)
                {
                    _receiverAddressChanged = value;
                    OnPropertyChanged("ReceiverAddressChanged");
                }
            }
        }

        public bool NewData
        {
            get { return _newData; }
            private set
            {
                if (_newData != value)
                {
                    _newData = value;
                    OnPropertyChanged("NewData");
                }
            }
        }

        public bool DataEarly
        {
            get { return _dataEarly; }
            private set
            {
                if (_dataEarly != value)
                {
                    _dataEarly = value;
                    OnPropertyChanged("DataEarly");
                }
            }
        }

        public bool ReSync
        {
            get { return _reSync; }
            private set
            {
                if (_reSync != value)
                {
                    _reSync = value;
                    OnPropertyChanged("ReSync");
                }
            }
        }

        public bool ProcessAt
        {
            get { return _processAt; }
            private set
            {
                if (_processAt != value)
                {
                    _processAt = value;
                    OnPropertyChanged("ProcessAt");
                }
            }
        }

        public bool Restart
        {
            get { return _restart; }
            private set
            {
                if (_restart != value)
                {
                    _restart = value;
                    OnPropertyChanged("Restart");
                }
            }
        }

        public bool NetworkDown
        {
            get { return _networkDown; }
            private set
            {
                if (_networkDown != value)
                {
                    _networkDown = value;
                    OnPropertyChanged("NetworkDown");
                }
            }
        }

        public bool SystemSyncLost
        {
            get { return _systemSyncLost; }
            private set
            {
                if (_systemSyncLost != value)
                {
                    _systemSyncLost = value;
                    OnPropertyChanged("SystemSyncLost");
                }
            }
        }

        public int RawValue
        {
            get { return _raw; }
            private set
            {
                if (_raw != value)
                {
                    // The outgoing value is copied before the overwrite, so PreviousRawValue lags
                    // one change behind: words 0x41 then 0x01 leave RawValue at 1 and
                    // PreviousRawValue at 65.
                    PreviousRawValue = _raw;
                    _raw = value;
                    OnPropertyChanged("RawValue");
                }
            }
        }

        public int? PreviousRawValue
        {
            get { return _previousRaw; }
            private set
            {
                if (_previousRaw != value)
                {
                    _previousRaw = value;
                    OnPropertyChanged("PreviousRawValue");
                }
            }
        }

        public bool LateDataCounterIncremented
        {
            // Null, before any assignment, reads as false.
            get { return _lateDataCounterIncremented ?? false; }
            // Public, unlike the flag setters, yet Update assigns it on every call, so a value set
            // from outside lasts only until the next update.
            set
            {
                if (_lateDataCounterIncremented != value)
                {
                    _lateDataCounterIncremented = value;
                    OnPropertyChanged("LateDataCounterIncremented");
                }
            }
        }

        // Check that the status matches the desired state
        public bool IsDesired
        {
            // Each of the four sync and transmit variants compares only its own subset of flags,
            // and Restart is compared in none of them. Example: a word of 0x01, Running only,
            // passes the sync transmit check, which ignores NewData, but fails the other three,
            // which all need NewData; 0x41, bits 0 and 6, passes all four.
            get
            {
                // Need to do different checks if it's a sync link or not
                if (IsSync)
                {
                    //handle transmit here
                    if (IsTransmit)
                    {
                        // Sync transmit: DataLate, NewData and DataEarly are not compared, while
                        // the two receiver flags are.
                        return
                        Running == DesiredRunning &&
                        Timeout == DesiredTimeout &&
                        SyncLost == DesiredSyncLost &&
                        ReceiverLost == DesiredReceiverLost &&
                        ReceiverAddressChanged == DesiredReceiverAddressChanged &&
                        ReSync == DesiredReSync &&
                        ProcessAt == DesiredProcessAt &&
                        NetworkDown == DesiredNetworkDown &&
                        SystemSyncLost == DesiredSystemSyncLost;
                    }
                    else
                    {
                        // Check status
                        return
                         Running == DesiredRunning &&
                         Timeout == DesiredTimeout &&
                         DataLate == DesiredDataLate &&
                         SyncLost == DesiredSyncLost &&
                         NewData == DesiredNewData &&
                         DataEarly == DesiredDataEarly &&
                         ReSync == DesiredReSync &&
                         ProcessAt == DesiredProcessAt &&
                         NetworkDown == DesiredNetworkDown &&
                         SystemSyncLost == DesiredSystemSyncLost;
                    }
                }
                else
                {
                    // Trasmit NSN Link 
                    if (IsTransmit)
                    {
                        // Check Tx
                        return
                        Running == DesiredRunning &&
                        Timeout == DesiredTimeout &&
                        DataLate == DesiredDataLate &&
                        ReceiverLost == DesiredReceiverLost &&
                        ReceiverAddressChanged == DesiredReceiverAddressChanged &&
                        NewData == DesiredNewData &&
                        DataEarly == DesiredDataEarly &&
                        NetworkDown == DesiredNetworkDown &&
                        SystemSyncLost == DesiredSystemSyncLost;
                    }
                    else
                    {
                        // Check Rx
                        return
                        Running == DesiredRunning &&
                        Timeout == DesiredTimeout &&
                        DataLate == DesiredDataLate &&
                        NewData == DesiredNewData &&
                        DataEarly == DesiredDataEarly &&
                        NetworkDown == DesiredNetworkDown &&
                        SystemSyncLost == DesiredSystemSyncLost;
                    }
                }
            }
        }

        // Return the desired value of this property
        //Status Bits
        public bool DesiredRunning => true;
        /// <summary>
        /// Only DesiredRunning and DesiredNewData are true and every other flag is wanted clear, so
        /// a healthy word has bits 0 and 6 set and the other compared bits clear.
        /// </summary>
        public bool DesiredTimeout => false;
        public bool DesiredDataLate => false;
        public bool DesiredSyncLost => false;
        public bool DesiredReceiverLost => false;
        public bool DesiredReceiverAddressChanged => false;
        public bool DesiredNewData => true;
        public bool DesiredDataEarly => false;
        public bool DesiredReSync => false;
        public bool DesiredProcessAt => false;
        /// <summary>
        /// Used only by the null branch of Update, never by IsDesired.
        /// </summary>
        public bool DesiredRestart => false;
        public bool DesiredNetworkDown => false;
        public bool DesiredSystemSyncLost => false;

        /// <summary>
        /// Subscribers get two events per real change: the property's own name, then IsDesired.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// After storing the two fixed choices, the Update(null, null) call sets every flag to its
        /// undesired value and zeroes the late-data counter, so a new instance reports IsDesired as
        /// false.
        /// </summary>
        public LinkStatus(bool sync, bool transmit)
        {
            _isSync = sync;
            _isTransmit = transmit;

            // Set default values
            Update(null, null);
        }

        /// <summary>
        /// value is the raw status word, or null when none is available; lateDataCounter is handled
        /// independently and may be null on its own. A counter counts as incremented when it
        /// exceeds the stored one, or when it goes from exactly 65000 to 0: stored 5 then 7 gives
        /// true, 7 then 7 false, 10 then 3 false, 65000 then 0 true.
        /// </summary>
        public void Update(int? value, uint? lateDataCounter)
        {
            // Do we have a valid raw value
            if (value == null)
            {
                // Set to undesired value
                Running = !DesiredRunning;
                // RawValue and PreviousRawValue are not touched in this branch, so they still show
                // the last real word.
                Timeout = !DesiredTimeout;
                DataLate = !DesiredDataLate;
                SyncLost = !DesiredSyncLost;
                ReceiverLost = !DesiredReceiverLost;
                ReceiverAddressChanged = !DesiredReceiverAddressChanged;
                NewData = !DesiredNewData;
                DataEarly = !DesiredDataEarly;
                ReSync = !DesiredReSync;
                ProcessAt = !DesiredProcessAt;
                Restart = !DesiredRestart;
                NetworkDown = !DesiredNetworkDown;
                SystemSyncLost = !DesiredSystemSyncLost;
            }
            else
            {
                // Save raw data
                RawValue = value.Value;

                // Update properties from raw data
                Running = GetBit(value.Value, 0);
                // RawValue is assigned before the flags, so its event fires first. Bit layout: 0
                // Running, 1 Timeout, 2 DataLate, 3 SyncLost, 4 ReceiverLost, 5
                // ReceiverAddressChanged, 6 NewData, 7 DataEarly, 8 ReSync, 9 ProcessAt, 10
                // Restart, 11 NetworkDown, 12 SystemSyncLost; higher bits stay in RawValue but set
                // no flag.
                Timeout = GetBit(value.Value, 1);
                DataLate = GetBit(value.Value, 2);
                SyncLost = GetBit(value.Value, 3);
                ReceiverLost = GetBit(value.Value, 4);
                ReceiverAddressChanged = GetBit(value.Value, 5);
                NewData = GetBit(value.Value, 6);
                DataEarly = GetBit(value.Value, 7);
                ReSync = GetBit(value.Value, 8);
                ProcessAt = GetBit(value.Value, 9);
                Restart = GetBit(value.Value, 10);
                NetworkDown = GetBit(value.Value, 11);
                SystemSyncLost = GetBit(value.Value, 12);

            }

            // Is the value relevant
            if (lateDataCounter != null)
            {
                // Has the value changed since last time
                LateDataCounterIncremented = 
                    lateDataCounter > _lateDataCounter ||
                    (_lateDataCounter == 65000 && lateDataCounter == 0);

                // Update value if needed
                if (_lateDataCounter != lateDataCounter)
                    _lateDataCounter = lateDataCounter;
            }
            else
            {
                // With no counter the stored value drops to 0, so the next real counter above 0
                // counts as incremented.
                _lateDataCounter = 0;
                LateDataCounterIncremented = false;
            }
        }

        private static bool GetBit(int b, int bitNumber)
        {
            // Masks one bit: GetBit(0x41, 6) tests 0x41 & 0x40, which is nonzero, so NewData reads
            // true.
            return (b & (1 << bitNumber)) != 0;
        }

        private void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                // IsDesired is computed from the flags and has no setter, so this second event is
                // what tells bindings to read it again.
                PropertyChanged(this, new PropertyChangedEventArgs("IsDesired"));
            }
        }
    }
}
