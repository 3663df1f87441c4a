using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// A parameter group contains a metadata defining the contained signals.
    /// The parameter group could also be defined without containing signals!
    /// </summary>
    public class ParameterGroup
    {
        /// <summary>
        /// Created eagerly because uiPGN reads and writes through it, so it must not be null.
        /// </summary>
        protected PGN _PGN = new PGN();
        protected string _sDescription = string.Empty;
        protected string _sName = string.Empty;
        protected byte _byPriority;
        internal long _databaseId;
        /// <summary>
        /// Not created here, so it stays null until assigned; a group may hold no signals at all.
        /// </summary>
        protected List<Signal> _SignalList;
        protected ushort _usLength;

        /// <summary>
        /// Returns or sets the PGN identifying the parameter group
        /// </summary>
        public virtual uint uiPGN
        {
            get { return _PGN.uiPGN; }
            set { _PGN.uiPGN = value; }
        }

        /// <summary>
        /// Returns or sets the name of the parameter group
        /// </summary>
        public virtual string sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Returns or sets the description of the parameter group
        /// </summary>
        public virtual string sDescription
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Returns or sets the length (in bytes) of the parameter group
        /// </summary>
        public virtual ushort usLength
        {
            get { return _usLength; }
            set { _usLength = value; }
        }

        /// <summary>
        /// Returns or sets the transmission priority of the parameter group
        /// </summary>
        public virtual byte byPriority
        {
            get { return _byPriority; }
            set { _byPriority = value; }
        }

        /// <summary>
        /// returns or sets the signals contained in this parameter group
        /// </summary>
        public virtual List<Signal> SignalList
        {
            get { return _SignalList; }
            set { _SignalList = value; }
        }


        /// <summary>
        /// Returns the Data Page according to SAE J1939-71
        /// </summary>
        public byte Datapage
        {
            get
            {
                // The data page is bit 16 of the PGN. For example, 0x1FEF1 gives 1 and 0xFEF1
                // gives 0.
                return (byte)((uiPGN >> 16) & 0x1 /* 1 bit */ );
            }
        }
        /// <summary>
        /// Explicit values keep stored or compared numbers stable if members are reordered.
        /// </summary>
        public enum PGType { BROADCAST = 0, P2P = 1 };

        /// <summary>
        /// Gets the label format of the parameter group associated with its type (point-to-point or broadcast)
        /// </summary>
        public PGType Type
        {
            get
            {
                // PDU format 0..239 (PDU1) carries a destination address, so the group is
                // point-to-point. 240..255 (PDU2) is broadcast.
                return _PGN.PDUFormat <= 0xEF /* 239 */ ? PGType.P2P : PGType.BROADCAST;
            }
        }

    }
}
