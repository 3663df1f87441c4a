/*
 * Holds one J1939 signal for the signal editor and keeps it in step with a property grid that is
 * built only when first needed. Edits made in the grid arrive through
 * PropertyList_PropertyValueChanged and are written into the base class's backing fields. Code
 * that sets an overridden property writes the new value into the grid first, once the grid exists,
 * and then into the base. The start bit is stored once in Link.usBitPos and exposed as separate
 * byte and bit positions. From bit size, data type, scaling, offset and the conversion flag the
 * class derives the IEC type name used for IO mapping. ReadCurrentMapping snapshots the channel's
 * current mapping into a VariableMappingInfo tree that can later be written back.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [Serializable]
    public sealed class ConfigSignal : Signal
    {
        /// <summary>
        /// Null until PropertyList is first read; the override setters skip the grid while it is
        /// null.
        /// </summary>
        private PropertyContainer _PropertyList = null; // property container
        /// <summary>
        /// It also decides which conversion grid entries are editable, and whether
        /// IOChannelDataType derives a numeric type or a raw bit/byte type.
        /// </summary>
        public bool bEnableConversion = false; // if true, the bit-level conversion will be activated for the variable

        /// <summary>
        /// Zero means no IO channel is set; ReadCurrentMapping then returns false without looking
        /// at the connector.
        /// </summary>
        public long lCurIOChannelID = 0;

        // public vars for property container(data grid) lookup
        public const uint SPN_ID = 0x00,
            NAME_ID = 0x01,
            BITSIZE_ID = 0x02,
            BITPOSITION_ID = 0x03,
            BYTEPOSITION_ID = 0x04,
            BYTEORDER_ID = 0x05,
            UNIT_ID = 0x06,
            SCALING_ID = 0x07,
            OFFSET_ID = 0x08,
            ENABLECONV_ID = 0x09,
            MINVAL_ID = 0x0A,
            MAXVAL_ID = 0x0B,
            DESCRIPTION_ID = 0x0C,
            DATATYPE_ID = 0x0D,
            IECTYPE_ID = 0x0E;

        /// <summary>
        /// Filled by ReadCurrentMapping with a snapshot of the channel's mapping; it stays null
        /// until a read succeeds.
        /// </summary>
        public VariableMappingInfo Mapping;

        #region Propertiy container (data grid)

        // returns property container (data grid) used in signal editor
        public PropertyContainer PropertyList
        {
            get
            {
                // Built on first access, so a signal never shown in the editor never creates a
                // grid or subscribes to its change event.
                if (_PropertyList == null)
                    InitializeProperties();
                return _PropertyList;
            }
        }

        #endregion Propertiy container (data grid)


        // default constructor
        public ConfigSignal()
        { }

        // constructor: initialized with other signal
        public ConfigSignal(Signal signal)
        {
            // Assignments to overridden members run through the setters below, but the grid does
            // not exist yet during construction, so only the base values are set.
            // bEnableConversion, lCurIOChannelID and Mapping keep their defaults.
            this.uiSPN = signal.uiSPN;
            sName = signal.sName;
            usBitSize = signal.usBitSize;
            Link = signal.Link;
            bBigEndian = signal.bBigEndian;
            eDatatype = signal.eDatatype;
            sDescription = signal.sDescription;
            dMax = signal.dMax;
            dMin = signal.dMin;
            dOffset = signal.dOffset;
            dScaling = signal.dScaling;
            sUnit = signal.sUnit;
        }

        /// <summary>
        /// Creates the grid and adds one entry per editable value, each keyed by the matching *_ID
        /// constant so the setters and the change handler can index it. Conversion entries start
        /// read-only unless bEnableConversion is set, and the IEC type entry is always read-only
        /// because it is derived.
        /// </summary>
        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            _PropertyList.PropertyValueChanged += new PropertyValueChangedHandler(PropertyList_PropertyValueChanged);

            // basic
            GenericCustomProperty nSPN = null;
            nSPN = new GenericCustomProperty(SPN_ID, Strings.SPN, Strings.SPNDescription, Strings.GeneralCategory, uiSPN, typeof(uint));
            nSPN.SetRange(0, int.MaxValue);
            _PropertyList.Add(nSPN);

            StringCustomProperty sName = new StringCustomProperty(NAME_ID, Strings.Name, Strings.SignalNameDescription, Strings.GeneralCategory, this.sName);
            _PropertyList.Add(sName);

            StringCustomProperty sDescription = new StringCustomProperty(DESCRIPTION_ID, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, this.sDescription);
            sDescription.MultLineEditor = true;
            _PropertyList.Add(sDescription);

            GenericCustomProperty nBitSize = new GenericCustomProperty(BITSIZE_ID, Strings.LengthBits, Strings.BitSizeDescription, Strings.GeneralCategory, usBitSize, typeof(ushort));
            // The bit size and byte position limits line up: byte 1784 with bit 7 is bit 1784*8+7
            // = 14279, the last bit of a 14280-bit span, which still fits in the ushort usBitPos.
            nBitSize.SetRange(1, 14280);
            _PropertyList.Add(nBitSize);

            // Byte and bit position are shown as two entries, but both are read from the single
            // Link.usBitPos value.
            GenericCustomProperty nBytePosition = new GenericCustomProperty(BYTEPOSITION_ID, Strings.BytePosition, Strings.BytePositionDescription, Strings.GeneralCategory, BytePosition, typeof(uint));
            nBytePosition.SetRange(0, 1784);
            _PropertyList.Add(nBytePosition);

            GenericCustomProperty nBitPosition = new GenericCustomProperty(BITPOSITION_ID, Strings.BitPosition, Strings.BitPositionDescription, Strings.GeneralCategory, BitPosition, typeof(byte));
            nBitPosition.SetRange(0, 7);
            _PropertyList.Add(nBitPosition);

            // conversion
            StringCustomProperty sConversion = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, bEnableConversion.ToString());
            // The flag is held as the strings "True" and "False" so the change handler can read it
            // back with Boolean.Parse.
            sConversion.SetDropDownStyle(new string[] { "True", "False" }, false);
            // Disable IO conversion if length of the signal is more than 64.
            if (_usBitSize > 64)
            {
                sConversion.IsReadOnly = true;
            }
            _PropertyList.Add(sConversion);

            // Maps the enum to its display string for the drop-down; an enum value not listed here
            // leaves the entry empty.
            string strCurrentType = string.Empty;
            switch (eDatatype)
            {
                case J1939Datatype.UNSIGNED: strCurrentType = Strings.Unsigned;
                    break;
                case J1939Datatype.SIGNED: strCurrentType = Strings.Signed;
                    break;
                case J1939Datatype.FLOAT: strCurrentType = Strings.Float;
                    break;
                case J1939Datatype.DOUBLE: strCurrentType = Strings.Double;
                    break;
            }
            StringCustomProperty sDatatype = new StringCustomProperty(DATATYPE_ID, Strings.DataType, Strings.DataTypeDecription, Strings.ConversionCategory,
                strCurrentType);
            sDatatype.SetDropDownStyle(new string[] { Strings.Unsigned, Strings.Signed, Strings.Float, Strings.Double }, false);
            // Data type, byte order, scaling, offset, min, max and unit are editable only while
            // conversion is on. The change handler re-applies this whenever the flag changes.
            sDatatype.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(sDatatype);

            StringCustomProperty sByteOrder = new StringCustomProperty(BYTEORDER_ID, Strings.ByteOrder, Strings.ByteOrderDescription,
                Strings.ConversionCategory, (bBigEndian) ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd);
            sByteOrder.SetDropDownStyle(new string[] { Strings.ByteOrderLittleEnd, Strings.ByteOrderBigEnd }, false);
            sByteOrder.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(sByteOrder);

            GenericCustomProperty dScaling = new GenericCustomProperty(SCALING_ID, Strings.Scaling, Strings.ScalingDescription, Strings.ConversionCategory, this.dScaling, typeof(double));
            dScaling.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(dScaling);

            GenericCustomProperty dOffset = new GenericCustomProperty(OFFSET_ID, Strings.Offset, Strings.OffsetDescription, Strings.ConversionCategory, this.dOffset, typeof(double));
            dOffset.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(dOffset);

            GenericCustomProperty dMin = new GenericCustomProperty(MINVAL_ID, Strings.MinValue, Strings.MinValueDescription, Strings.ConversionCategory, this.dMin, typeof(double));
            dMin.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(dMin);

            GenericCustomProperty dMax = new GenericCustomProperty(MAXVAL_ID, Strings.MaxValue, Strings.MaxValueDescription, Strings.ConversionCategory, this.dMax, typeof(double));
            dMax.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(dMax);

            StringCustomProperty sUnit = new StringCustomProperty(UNIT_ID, Strings.Unit, Strings.UnitDescription, Strings.ConversionCategory, this.sUnit);
            sUnit.IsReadOnly = !bEnableConversion;
            _PropertyList.Add(sUnit);

            StringCustomProperty sIECTypeProperty = new StringCustomProperty(IECTYPE_ID, Strings.IECDataType, Strings.IECDataTypeDescription, Strings.ConversionCategory,
                IECDatatypeDisplayString);
            // Derived from the other values and refreshed by UpdateIECDatatypeProperty, so it is
            // never edited directly.
            sIECTypeProperty.IsReadOnly = true;
            _PropertyList.Add(sIECTypeProperty);

        }

        // overriden vars using propertygrid features to notice changed values.
        #region overrides

        public override uint uiSPN
        {
            get { return base.uiSPN; }
            set
            {
                // The new value is mirrored into the grid only once the grid exists, and this
                // happens before the base value is stored. Each override below follows the same
                // pattern.
                if (_PropertyList != null)
                {
                    _PropertyList[SPN_ID].Value = value;
                }
                base.uiSPN = value;
            }
        }
        public override string sName
        {
            get { return base.sName; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[NAME_ID].Value = value;
                }
                base.sName = value;
            }
        }
        public override string sDescription
        {
            get { return base.sDescription; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[DESCRIPTION_ID].Value = value;
                }
                base.sDescription = value;
            }
        }
        public override string sUnit
        {
            get { return base.sUnit; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[UNIT_ID].Value = value;
                }
                base.sUnit = value;
            }
        }
        public override double dMin
        {
            get { return base.dMin; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[MINVAL_ID].Value = value;
                }
                base.dMin = value;
            }
        }
        public override double dMax
        {
            get { return base.dMax; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[MAXVAL_ID].Value = value;
                }
                base.dMax = value;
            }
        }
        public override UInt16 usBitSize
        {
            get { return base.usBitSize; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[BITSIZE_ID].Value = value;
                }
                base.usBitSize = value;
            }
        }
        public override double dOffset
        {
            get { return base.dOffset; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[OFFSET_ID].Value = value;
                }
                base.dOffset = value;
            }
        }
        public override double dScaling
        {
            get { return base.dScaling; }
            set
            {
                if (_PropertyList != null)
                {
                    _PropertyList[SCALING_ID].Value = value;
                }
                base.dScaling = value;
            }
        }
        public override J1939Datatype eDatatype
        {
            get { return base.eDatatype; }
            set
            {
                if (_PropertyList != null)
                {
                    // The grid value for this key is a display string, so the enum is written as
                    // its display string.
                    _PropertyList[DATATYPE_ID].Value = value == J1939Datatype.UNSIGNED ? Strings.Unsigned
                        : value == J1939Datatype.SIGNED ? Strings.Signed
                        : value == J1939Datatype.FLOAT ? Strings.Float
                        : value == J1939Datatype.DOUBLE ? Strings.Double
                        : string.Empty;
                }
                base.eDatatype = value;
            }
        }
        public override bool bBigEndian
        {
            get { return base.bBigEndian; }
            set
            {
                if (_PropertyList != null)
                {
                    // The grid value for this key is a display string, so the bool is written as
                    // its display string.
                    _PropertyList[BYTEORDER_ID].Value = (value) ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd;
                }
                base.bBigEndian = value;
            }
        }
        #endregion

        // gets/sets bit position and byte position: both saved in one var (usBitPos), others are calculated
        #region Bit/Byte position
        public byte BitPosition
        {
            get
            {
                // Example: usBitPos 21 gives bit 21 % 8 = 5 and byte 21 / 8 = 2.
                return (byte)(Link.usBitPos % 8);
            }
            set
            {
                // Keeps the current byte and replaces the bit: with usBitPos 21 and value 3 the
                // result is 2*8+3 = 19. The value is not checked here; the grid limits it to 0..7.
                uint byteposition = (uint)(Link.usBitPos / 8);
                Link.usBitPos = (ushort)((byteposition * 8) + value);
            }
        }

        public uint BytePosition
        {
            get
            { return (uint)((Link.usBitPos / 8)); }
            set
            {
                // Keeps the current bit and replaces the byte: with usBitPos 21 and value 4 the
                // result is 5 + 4*8 = 37.
                ushort bitposition = (ushort)(Link.usBitPos % 8);
                Link.usBitPos = (ushort)(bitposition + (value * 8));
            }
        }


        #endregion


        #region Event Handling
        // method called after change in property grid
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            // Writes each grid edit into the protected backing field rather than through the
            // override setter, so the value is not pushed back into the grid. The cast for each
            // key must match the type its entry was created with: uint, ushort, byte, double or
            // string.
            CustomProperty cp = e.ChangedProperty;
            switch (cp.Key)
            {
                case SPN_ID:
                    _uiSPN = (uint)cp.Value;
                    break;

                case NAME_ID:
                    _sName = (string)cp.Value;
                    break;

                case DESCRIPTION_ID:
                    _sDescription = (string)cp.Value;
                    break;

                case BITSIZE_ID:
                    // Example: changing 32 bits to 100 makes the enable-conversion entry read-only
                    // and sets its grid value to "False". Going back to 64 or fewer bits only
                    // makes it editable again and leaves its value unchanged.
                    _usBitSize = (ushort)cp.Value;
                    // Disable IO conversion if length of the signal is more than 64.
                    if (_usBitSize > 64)
                    {
                        _PropertyList[ENABLECONV_ID].IsReadOnly = true;
                        _PropertyList[ENABLECONV_ID].Value = "False";
                    }
                    else
                    {
                        _PropertyList[ENABLECONV_ID].IsReadOnly = false;
                    }
                    UpdateIECDatatypeProperty();
                    break;

                case BITPOSITION_ID:
                    // Goes through the position property so the byte part of usBitPos is kept.
                    BitPosition = (byte)cp.Value;
                    break;

                case BYTEPOSITION_ID:
                    BytePosition = (uint)cp.Value;
                    break;

                case BYTEORDER_ID:
                    // Any value other than the big-endian display string counts as little-endian.
                    _bBigEndian = ((string)cp.Value).Equals(Strings.ByteOrderBigEnd);
                    break;

                case UNIT_ID:
                    _sUnit = (string)cp.Value;
                    break;

                case SCALING_ID:
                    // Scaling and offset feed into the IEC type choice, so the derived entry is
                    // refreshed here; min, max and unit do not affect it.
                    _dScaling = (double)cp.Value;
                    UpdateIECDatatypeProperty();
                    break;

                case OFFSET_ID:
                    _dOffset = (double)cp.Value;
                    UpdateIECDatatypeProperty();
                    break;

                case ENABLECONV_ID:
                    // Parses the "True"/"False" drop-down text and then locks or unlocks every
                    // conversion entry to match. It also refreshes the IEC type, which is empty
                    // while conversion is off.
                    bEnableConversion = System.Boolean.Parse((string)cp.Value);
                    _PropertyList[UNIT_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[SCALING_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[OFFSET_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[MINVAL_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[MAXVAL_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[DATATYPE_ID].IsReadOnly = !bEnableConversion;
                    _PropertyList[BYTEORDER_ID].IsReadOnly = !bEnableConversion;
                    UpdateIECDatatypeProperty();
                    break;

                case MINVAL_ID:
                    _dMin = (double)cp.Value;
                    break;

                case MAXVAL_ID:
                    _dMax = (double)cp.Value;
                    break;

                case DATATYPE_ID:
                    string val = (string)cp.Value;
                    // A string that matches none of the four names leaves _eDatatype unchanged.
                    if (val.Equals(Strings.Unsigned)) { _eDatatype = J1939Datatype.UNSIGNED; }
                    else if (val.Equals(Strings.Signed)) { _eDatatype = J1939Datatype.SIGNED; }
                    else if (val.Equals(Strings.Float)) { _eDatatype = J1939Datatype.FLOAT; }
                    else if (val.Equals(Strings.Double)) { _eDatatype = J1939Datatype.DOUBLE; }
                    UpdateIECDatatypeProperty();
                    break;
            }
        }

        /// <summary>
        /// Reads IECDatatypeDisplayString, which reflects the fields the handler has already
        /// written, so it must be called after the field update.
        /// </summary>
        private void UpdateIECDatatypeProperty()
        {
            _PropertyList[IECTYPE_ID].Value = IECDatatypeDisplayString;
        }
        #endregion


        #region Datatypes

        // returns IEC type name (ELREVIA datatype "TypeClass") for display purpose
        private string IECDatatypeDisplayString
        {
            get
            {
                // A name is shown only while conversion is on. The part before ':' is dropped, so
                // "std:UINT" is shown as "UINT".
                if (bEnableConversion)
                {
                    string iecName = IOChannelDataType;
                    if (!string.IsNullOrEmpty(iecName))
                        return (iecName.Split(new[] { ':' })[1]);
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        // returns ELREVIA datatype (TypeClass) for signal mapping
        public TypeClass IOChannelTypeClass
        {
            get
            {
                // An empty display name becomes TypeClass.Any; this happens when conversion is
                // off, or the size is 0 or over 64. Any other name is parsed case-insensitively
                // and must match a TypeClass member name.
                string typeName = IECDatatypeDisplayString;
                if (string.IsNullOrEmpty(typeName))
                    return TypeClass.Any;
                return (TypeClass)Enum.Parse(typeof(TypeClass), IECDatatypeDisplayString, true);
            }
        }

        // return IEC datatype name (ELREVIA datatype)
        // result in case of enabled Conversion:
        // scaling == 1 && offset == 0 && bitlength == 1: BOOL
        // float/double signal: REAL/LREAL
        // scaling and offset are integers: smallest (U)SINT/(U)INT/(U)DINT/(U)LINT covering the physical range
        // else: REAL, or LREAL if range or decimal digits exceed REAL
        // result in case of disabled Conversion:
        // bitlength = 1: BIT
        // bitlength = 2-8: bitfield type
        // bitlength = 9-64: byte array type
        // bitlength >64: ARRAY OF BYTE
        public string IOChannelDataType
        {
            get
            {
                // A size of 0, or conversion on with more than 64 bits, has no IEC type and yields
                // an empty string.
                if (usBitSize == 0 || (bEnableConversion && usBitSize > 64))
                    return string.Empty;
                // conversion enabled
                if (bEnableConversion)
                {
                    // scaling == 1 && offset == 0 && size == 1: BOOL
                    if (Math.Abs(dScaling - 1.0) < J1939Constants.EPSILON && Math.Abs(dOffset) < J1939Constants.EPSILON && usBitSize == 1)
                        return "std:BOOL";


                    // store the min & max value in decimal type
                    decimal lMinVal = new decimal();
                    // lMinVal and lMaxVal hold the raw integer range of the bit field as decimal
                    // values.
                    decimal lMaxVal = new decimal();
                    bool bIsInt = false; // check if both scaling and offset is INT
                    bool bIsOffsetInt = false;
                    if (eDatatype == J1939Datatype.UNSIGNED) //unsigned
                    {
                        lMinVal = new decimal(0);
                        // Unsigned example: 8 bits gives the range 0..255.
                        lMaxVal = ((decimal)Math.Pow(2, usBitSize) - decimal.One);
                    }
                    else if (eDatatype == J1939Datatype.SIGNED) // signed 
                    {
                        // Signed example: 16 bits gives val = 32768 and the range -32768..32767.
                        decimal val = ((decimal)Math.Pow(2, usBitSize)) / new decimal(2);
                        lMinVal = decimal.MinusOne * val;
                        lMaxVal = (val - decimal.One);
                    }
                    else if (eDatatype == J1939Datatype.FLOAT)
                    {
                        // Float and double signals map straight to REAL and LREAL, with no range
                        // check.
                        return "std:REAL";
                    }
                    else if (eDatatype == J1939Datatype.DOUBLE)
                    {
                        return "std:LREAL";
                    }

                    // bIsInt is true only when scaling is a whole number, meaning its difference
                    // from the rounded value is below Double.Epsilon. bIsOffsetInt starts from the
                    // same test on offset and is loosened below.
                    bIsInt = (Math.Abs(dScaling - (double)(Math.Round(dScaling))) < Double.Epsilon);
                    bIsOffsetInt = (Math.Abs(dOffset - (double)(Math.Round(dOffset))) < Double.Epsilon);
                    // if any of them is float type, use REAL/LREAL
                    if (dOffset > 0)
                    {
                        // Truncates the offset to a whole number and compares within
                        // J1939Constants.EPSILON, so an offset only slightly off a whole number
                        // still counts as integral. This step can only set the flag, never clear
                        // it.
                        ulong offtemp = (ulong)dOffset;
                        // Added epsilon to compensate rounding issues
                        if (Math.Abs(dOffset - offtemp) < J1939Constants.EPSILON)
                            bIsOffsetInt = true;
                    }
                    else
                    {
                        long offtemp = (long)dOffset;
                        // Added epsilon to compensate rounding issues
                        if (Math.Abs(dOffset - offtemp) < J1939Constants.EPSILON)
                            bIsOffsetInt = true;
                    }

                    // scaling/offset can be represented as REAL/LREAL
                    if (!bIsInt || !bIsOffsetInt)
                    {
                        // The physical range is the raw range times scaling plus offset, computed
                        // in double. With unsigned 8 bits, scaling 0.5 and offset 0 this gives
                        // 0..127.5.
                        double minval = 0, maxval = 0;
                        if (eDatatype == J1939Datatype.UNSIGNED)
                        {
                            minval = ((ulong)lMinVal * dScaling + dOffset);
                            maxval = ((ulong)lMaxVal * dScaling + dOffset);
                        }
                        else if (eDatatype == J1939Datatype.SIGNED)
                        {
                            minval = ((long)lMinVal * dScaling + dOffset);
                            maxval = ((long)lMaxVal * dScaling + dOffset);
                        }

                        // A negative scaling reverses the range, so the two ends are swapped.
                        if (minval > maxval)
                        {
                            double temp = maxval;
                            maxval = minval;
                            minval = temp;
                        }
                        // If the range fits in float, REAL is chosen unless the ToString form of
                        // scaling or offset has more than 7 digits after the decimal point.
                        // Splitting on both ',' and '.' covers either decimal separator. Scaling
                        // 0.5 gives REAL; scaling 0.123456789 gives LREAL.
                        if (minval >= float.MinValue && maxval <= float.MaxValue)
                        {
                            if (!bIsInt)
                            {
                                string valToString = "";
                                valToString = dScaling.ToString();
                                string[] valParts = valToString.Split(new[] { ',', '.' });
                                if (valParts.Length > 1 && valParts[1].Length > 7)
                                    return "std:LREAL";
                            }
                            if (!bIsOffsetInt)
                            {
                                string valToString = "";
                                valToString = dOffset.ToString();
                                string[] valParts = valToString.Split(new[] { ',', '.' });
                                if (valParts.Length > 1 && valParts[1].Length > 7)
                                    return "std:LREAL";
                            }
                            return "std:REAL";
                        }
                        else
                        {
                            return "std:LREAL";
                        }
                    }

                    // through min/maxval we can calculate the boundaries of physical values
                    decimal temp_min_value = new decimal(0);
                    decimal temp_max_value = new decimal(0);
                    // With integer scaling and offset, the physical range is computed in decimal.
                    // Signed 16 bits with scaling 2 and offset -10 gives -65546..65524.
                    temp_min_value = (decimal.Add(decimal.Multiply(lMinVal, (decimal)dScaling), (decimal)dOffset));
                    temp_max_value = (decimal.Add(decimal.Multiply(lMaxVal, (decimal)dScaling), (decimal)dOffset));
                    if (temp_min_value > (temp_max_value))
                    {
                        decimal temp_val = temp_max_value;
                        temp_max_value = temp_min_value;
                        temp_min_value = temp_val;
                    }
                    // A negative lower bound selects a signed type, otherwise an unsigned one, and
                    // the first type whose limits cover both ends wins. The example above yields
                    // DINT, and unsigned 8 bits with scaling 1 yields USINT for 0..255.
                    if ((temp_min_value) < decimal.Zero) // signed
                    {
                        try
                        {
                            // decimal.ToInt64 throws when a bound lies outside long, and that case
                            // falls back to LINT.
                            long llTypeMinValue = decimal.ToInt64(temp_min_value);
                            long llTypeMaxValue = decimal.ToInt64(temp_max_value);
                            if (llTypeMinValue >= sbyte.MinValue && llTypeMaxValue <= sbyte.MaxValue) return "std:SINT";
                            if (llTypeMinValue >= short.MinValue && llTypeMaxValue <= short.MaxValue) return "std:INT";
                            if (llTypeMinValue >= int.MinValue && llTypeMaxValue <= int.MaxValue) return "std:DINT";
                            return "std:LINT";
                        }
                        catch
                        {
                            return "std:LINT";
                        }
                    }
                    else
                    {
                        try
                        {
                            // Only the upper bound is tested, because the lower bound is at least
                            // zero here. A bound beyond ulong falls back to ULINT.
                            ulong ulltypeMaxValue = decimal.ToUInt64(temp_max_value);
                            if (ulltypeMaxValue <= byte.MaxValue) return "std:USINT";
                            if (ulltypeMaxValue <= ushort.MaxValue) return "std:UINT";
                            if (ulltypeMaxValue <= uint.MaxValue) return "std:UDINT";
                            return "std:ULINT";
                        }
                        catch
                        {
                            return "std:ULINT";
                        }
                    }
                }
                else // conversion disabled: no calculations, directly from bit length
                {
                    // Without conversion the type follows from the bit size alone. 1 bit is BIT
                    // and 5 bits is a bitfield type ending in 5. 12 bits is a byte-array type of
                    // (12+7)/8 = 2 bytes. 100 bits is std:ARRAY [0..12] OF BYTE, since (100+7)/8 =
                    // 13 bytes.
                    if (usBitSize == 1) return "std:BIT";
                    if (usBitSize > 1 && usBitSize <= 8)
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BITFIELD_TYPE_PREFIX + usBitSize;
                    if (usBitSize > 8 && usBitSize <= 64)
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BYTEARRAY_TYPE_PREFIX + ((usBitSize + 7) / 8);
                    else
                        return "std:ARRAY [0.." + (((usBitSize + 7) / 8) - 1) + "] OF BYTE";
                }

            }
        }
        #endregion


        // read IO mapping of device host connector
        public bool ReadCurrentMapping(IConnector con)
        {
            // Returns false at the first missing piece: no channel ID, no connector or host
            // parameter set, an ID the set does not hold, or a null parameter. Mapping is left
            // untouched in each of these cases.
            if (lCurIOChannelID == 0)
                return false;

            if (con?.HostParameterSet == null)
                return false;

            if (!con.HostParameterSet.Contains(lCurIOChannelID))
                return false;

            IParameter parameter = con.HostParameterSet.GetParameter(lCurIOChannelID);
            if (parameter == null)
                return false;

            // Mapping is replaced with a new snapshot taken from the parameter and its
            // sub-elements.
            Mapping = VariableMappingInfo.CreateFromIoChannel(parameter);

            return true;
        }
    }

    /// <summary>
    /// Snapshot of an IO mapping tree: the IEC address settings and variable mappings of one data
    /// element. Submappings holds one entry per sub-element, in the same order. CreateFromIoChannel
    /// fills it from a parameter, and RestoreMappings writes it back onto one.
    /// </summary>
    public class VariableMappingInfo
    {
        private bool _automaticIecAddress;
        private string _iecAddress;
        public List<VariableMapping> Mappings = new List<VariableMapping>();
        public List<VariableMappingInfo> Submappings = new List<VariableMappingInfo>();

        public VariableMappingInfo()
        {
        }

        public void RestoreMappings(IParameter IoParam)
        {
            RestoreMapping(IoParam, this);
        }

        private static void RestoreMapping(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            // The automatic flag is set first, and the stored address is written only when
            // automatic addressing is off.
            dataelem.IoMapping.AutomaticIecAddress = mappinginfo._automaticIecAddress;
            if (!dataelem.IoMapping.AutomaticIecAddress) dataelem.IoMapping.IecAddress = mappinginfo._iecAddress;

            // All existing variable mappings are removed before the stored ones are added, so
            // restoring replaces the mappings rather than merging them.
            while (dataelem.IoMapping.VariableMappings.Count > 0)
            {
                dataelem.IoMapping.VariableMappings.RemoveAt(0);
            }

            foreach (IVariableMapping3 mapping in mappinginfo.Mappings)
            {
                // The default variable and FB instance are copied only when AddMapping returns an
                // IVariableMapping3.
                IVariableMapping3 newMapping =
                    dataelem.IoMapping.VariableMappings.AddMapping(mapping.Variable, mapping.CreateVariable) as
                        IVariableMapping3;
                if (newMapping != null)
                {
                    newMapping.DefaultVariable = mapping.DefaultVariable;
                    newMapping.IoChannelFBInstance = mapping.IoChannelFBInstance;
                }
            }
            
            if (dataelem.HasSubElements)
            {
                // Sub-elements are matched to submappings by index. When the element has more
                // sub-elements than were stored, the extra ones are left as they are.
                for (int i = 0; i < dataelem.SubElements.Count; i++)
                {
                    if (i >= mappinginfo.Submappings.Count) break;
                    IDataElement subelem = dataelem.SubElements[i];
                    VariableMappingInfo submappinginfo = mappinginfo.Submappings[i];
                    RestoreMapping(subelem, submappinginfo);
                }
            }
        }

        public static VariableMappingInfo CreateFromIoChannel(IParameter IoParam)
        {
            VariableMappingInfo mappinginfo = new VariableMappingInfo();
            LoadFromDataElement(IoParam, mappinginfo);
            return mappinginfo;
        }

        private static void LoadFromDataElement(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            // Reads the address settings and copies each variable mapping into a VariableMapping.
            // It then recurses into each sub-element, adding its submapping before filling it so
            // the order matches SubElements.
            mappinginfo._automaticIecAddress = dataelem.IoMapping.AutomaticIecAddress;
            mappinginfo._iecAddress = dataelem.IoMapping.IecAddress;

            foreach (IVariableMapping3 mapping in dataelem.IoMapping.VariableMappings)
            {
                mappinginfo.Mappings.Add(new VariableMapping(mapping));
            }
            
            if (dataelem.HasSubElements)
            {
                foreach (IDataElement subelem in dataelem.SubElements)
                {
                    VariableMappingInfo submappinginfo = new VariableMappingInfo();
                    mappinginfo.Submappings.Add(submappinginfo);
                    LoadFromDataElement(subelem, submappinginfo);
                }
            }
        }
    }

    /// <summary>
    /// Holds the values of one variable mapping, copied field by field. The parameterless
    /// constructor leaves Id at 0, because Id can only be set in a constructor.
    /// </summary>
    public class VariableMapping : IVariableMapping3
    {
        public VariableMapping()
        {
        }

        public VariableMapping(IVariableMapping3 mapping)
        {
            DefaultVariable = mapping.DefaultVariable;
            Variable = mapping.Variable;
            CreateVariable = mapping.CreateVariable;
            Id = mapping.Id;
            IoChannelFBInstance = mapping.IoChannelFBInstance;
        }
        
        public string DefaultVariable { get; set; }
        public bool CreateVariable { get; set; }
        public string Variable { get; set; }
        public long Id { get; }
        public string IoChannelFBInstance { get; set; }
    }
}
