using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// This class represents a signal and related meta information according to SAE J1939-71
    /// </summary>
    public class Signal
    {
        protected bool _bBigEndian;
        internal long _databaseId;
        protected double _dMax;
        protected double _dMin;
        protected double _dOffset;
        protected double _dScaling;
        protected J1939Datatype _eDatatype;
        /// <summary>
        /// The start bit and the parent PGN live here, not in the signal itself.
        /// </summary>
        protected PGLink _Link;
        protected string _sDescription = string.Empty;
        protected string _sName = string.Empty;
        protected string _sUnit = string.Empty;
        /// <summary>
        /// Only the width is stored here. The start position is Link.usBitPos, so both are needed
        /// to locate the bits.
        /// </summary>
        protected ushort _usBitSize;
        protected uint _uiSPN;

        /// <summary>
        /// Returns or sets the the SPN of the signal
        /// </summary>
        public virtual uint uiSPN
        {
            get { return _uiSPN; }
            set { _uiSPN = value; }
        }

        /// <summary>
        /// Returns or sets the name of the signal
        /// </summary>
        public virtual string sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Returns or sets the description of the signal
        /// </summary>
        public virtual string sDescription
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Returns or sets the unit according to SAE J1939-71 
        /// </summary>
        public virtual string sUnit
        {
            get { return _sUnit; }
            set { _sUnit = value; }
        }

        /// <summary>
        /// Returns or sets the byte order of the signal (false for little endian, true for big endian)
        /// </summary>
        public virtual bool bBigEndian
        {
            get { return _bBigEndian; }
            set { _bBigEndian = value; }
        }

        /// <summary>
        /// Returns or sets the bit size of the signal (starting bit is stored in the link)
        /// </summary>
        public virtual ushort usBitSize
        {
            get { return _usBitSize; }
            set { _usBitSize = value; }
        }

        /// <summary>
        /// Returns or sets the language datatype of the signal
        /// </summary>
        public virtual J1939Datatype eDatatype
        {
            get { return _eDatatype; }
            set { _eDatatype = value; }
        }

        /// <summary>
        /// The minimum value of the signal
        /// </summary>
        public virtual double dMin
        {
            get { return _dMin; }
            set { _dMin = value; }
        }

        /// <summary>
        /// The maximum value of the signal
        /// </summary>
        public virtual double dMax
        {
            get { return _dMax; }
            set { _dMax = value; }
        }

        /// <summary>
        /// Returns or sets the scaling of the signal as defined in DBC
        /// </summary>
        public virtual double dScaling
        {
            // With DBC scaling, physical = raw * scaling + offset. For example, raw 200, scaling
            // 0.5 and offset -40 give 60.
            get { return _dScaling; }
            set { _dScaling = value; }
        }

        /// <summary>
        /// Returns or sets the offset of the signal as defined in DBC
        /// </summary>
        public virtual double dOffset
        {
            get { return _dOffset; }
            set { _dOffset = value; }
        }

        /// <summary>
        /// Returns or sets the reference to the parameter group containing this signal.
        /// </summary>
        public virtual PGLink Link
        {
            get { return _Link; }
            set { _Link = value; }
        }


        /// <summary>
        /// Helper class to link signal with its parent parameter group
        /// </summary>
        public class PGLink
        {
            internal long _databaseId;
            /// <summary>
            /// PGN of the parent group. It is a plain copy, not a reference to the ParameterGroup
            /// object.
            /// </summary>
            public uint uiPGN;
            /// <summary>
            /// Bit position where the signal starts within the group's data.
            /// </summary>
            public ushort usBitPos;
        }

        /// <summary>
        /// Equality covers only the definition fields. _databaseId and Link are left out, so the
        /// same definition stored twice or placed in different groups compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals((Signal)obj);
        }

        protected bool Equals(Signal other)
        {
            // double.Equals treats NaN as equal to NaN, so unset NaN limits still match.
            return _bBigEndian == other._bBigEndian && _dMax.Equals(other._dMax) && _dMin.Equals(other._dMin) && _dOffset.Equals(other._dOffset) && _dScaling.Equals(other._dScaling) && _eDatatype == other._eDatatype && string.Equals(_sDescription, other._sDescription) && string.Equals(_sName, other._sName) && string.Equals(_sUnit, other._sUnit) && _uiSPN == other._uiSPN && _usBitSize == other._usBitSize;
        }

        /// <summary>
        /// Must hash exactly the fields Equals compares. A field added to one and not the other
        /// breaks dictionary and hash-set lookups.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = _bBigEndian.GetHashCode();
                hashCode = (hashCode * 397) ^ _dMax.GetHashCode();
                hashCode = (hashCode * 397) ^ _dMin.GetHashCode();
                hashCode = (hashCode * 397) ^ _dOffset.GetHashCode();
                hashCode = (hashCode * 397) ^ _dScaling.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)_eDatatype;
                // The setters accept null, so null strings hash as 0 rather than throwing.
                hashCode = (hashCode * 397) ^ (_sDescription != null ? _sDescription.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_sName != null ? _sName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_sUnit != null ? _sUnit.GetHashCode() : 0);
                // SPNs above int.MaxValue wrap to negative here, which is harmless for hashing.
                hashCode = (hashCode * 397) ^ (int)_uiSPN;
                hashCode = (hashCode * 397) ^ _usBitSize.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false for one null without
        /// calling the override, and only then defers to Equals(object).
        /// </summary>
        public static bool operator ==(Signal left, Signal right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Signal left, Signal right)
        {
            return !Equals(left, right);
        }
        public Signal()
        {
        }
    }
}
