/*
 * Backs a form for a user-defined parameter group by exposing the fields of a ParameterGroup,
 * started with defaults, as notifying properties for data binding. The PGN is held twice, in
 * PG.uiPGN and in the PGN helper _pgn, and SetPgn writes both. The part setters build a PGN from
 * the current number, change one part and pass the recombined number to SetPgn, while the part
 * getters read _pgn. Validation through IDataErrorInfo checks only that the name is not empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Form model for a user-defined parameter group (the add dialog's second page). The PGN and its
    /// parts (reserved bit, data page, PDU format, PDU specific) write the same number, so a change
    /// of one reports them all.
    /// </summary>
    public class CustomPGModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// These are all the properties that read the PGN number. SetPgn notifies every one of
        /// them, so a control bound to any part refreshes when another part or the whole PGN
        /// changes.
        /// </summary>
        private static readonly string[] s_pgnParts = { "PGN", "Reserved", "Datapage", "PDUFormat", "PDUSpecific" };
        private readonly PGN _pgn = new PGN();
        private bool _bLocalDevice;

        public CustomPGModel()
        {
            // The defaults make the model valid at once: the name is non-empty, so Error starts
            // empty.
            PG = new ParameterGroup { sName = "PG", usLength = 8, byPriority = 6, SignalList = new List<Signal>() };
        }

        /// <summary>
        /// The group the model edits.
        /// </summary>
        public ParameterGroup PG { get; }

        /// <summary>
        /// Whether the group is one the device sends.
        /// </summary>
        public bool Tx { get; set; }

        public void SetLocalDevice(bool bLocalDevice)
        {
            _bLocalDevice = bLocalDevice;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        private void SetPgn(uint uiPGN)
        {
            _pgn.uiPGN = uiPGN;
            PG.uiPGN = uiPGN;
            foreach (string part in s_pgnParts)
                NotifyPropertyChanged(part);
        }

        public uint PGN
        {
            get { return PG.uiPGN; }
            set { SetPgn(value); }
        }

        public byte Reserved
        {
            get { return _pgn.Reserved; }
            // The setter works on a copy, so _pgn changes only through SetPgn. For example,
            // setting Datapage rewrites PG.uiPGN and raises PropertyChanged for PGN, Reserved,
            // Datapage, PDUFormat and PDUSpecific.
            set { var pgn = new PGN { uiPGN = PG.uiPGN, Reserved = value }; SetPgn(pgn.uiPGN); }
        }

        public byte Datapage
        {
            get { return _pgn.DataPage; }
            set { var pgn = new PGN { uiPGN = PG.uiPGN, DataPage = value }; SetPgn(pgn.uiPGN); }
        }

        public byte PDUFormat
        {
            get { return _pgn.PDUFormat; }
            set { var pgn = new PGN { uiPGN = PG.uiPGN, PDUFormat = value }; SetPgn(pgn.uiPGN); }
        }

        public byte PDUSpecific
        {
            get { return _pgn.PDUSpecific; }
            set { var pgn = new PGN { uiPGN = PG.uiPGN, PDUSpecific = value }; SetPgn(pgn.uiPGN); }
        }

        public string Name
        {
            get { return PG.sName; }
            set { PG.sName = value; NotifyPropertyChanged("Name"); }
        }

        public string Description
        {
            get { return PG.sDescription; }
            set { PG.sDescription = value; NotifyPropertyChanged("Description"); }
        }

        public ushort Length
        {
            get { return PG.usLength; }
            set { PG.usLength = value; NotifyPropertyChanged("Length"); }
        }

        public byte Priority
        {
            get { return PG.byPriority; }
            set { PG.byPriority = value; NotifyPropertyChanged("Priority"); }
        }

        /// <summary>
        /// Empty when the group is valid.
        /// </summary>
        public string Error
        {
            // Only the Name check is reported, so an empty or null name is the one case that makes
            // the group invalid.
            get { return this["Name"]; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrEmpty(PG.sName))
                    return Strings.ErrorEmptyText;
                return string.Empty;
            }
        }
    }
}
