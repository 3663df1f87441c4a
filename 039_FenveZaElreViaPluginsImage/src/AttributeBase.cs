/*
 * Builds fixed-layout, big-endian byte records that describe a parameter's value attributes for
 * each of five RAMGroup values, plus a packed 32-bit Format word of flags and small fields. Each
 * subclass picks a base size, and AttributeBase appends optional ArraySize and Handler slots at
 * the end according to static switches. Populate then copies FormatIndex, range, default and the
 * sign and float flags from a ParameterObject into the array. The switches are read both when an
 * attribute is constructed and on every ArraySize, Handler and 16-bit mnemonic access, so they
 * must be set before any attribute is created and left unchanged afterwards, or the offsets stop
 * matching the array. Equality compares only the byte arrays, while the BU, FL and VM flags are
 * kept outside them.
 */
namespace FenveZa.Elrevia.Plugins.Image
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    
    /// <summary>
    /// Owns the attribute byte array and the layout shared by all sizes: bytes 0..1 hold
    /// FormatIndex, subclass fields follow, and when enabled the ArraySize slot and then the
    /// Handler slot take the last four bytes. Multi-byte values are stored most significant byte
    /// first.
    /// </summary>
    internal abstract class AttributeBase : IEquatable<AttributeBase>
    {
        /// <summary>
        /// Allocated once in the constructor at its final length; every accessor indexes into it
        /// directly, and GetBytes hands out this same array.
        /// </summary>
        protected byte[] _attribute;
        /// <summary>
        /// Parameters registered with AddParameter; they are only used by the AttributeIndex
        /// setter, which pushes one index to all of them.
        /// </summary>
        private List<ParameterObject> _parameters = new List<ParameterObject>();
        private RAMGroup _ramGroup;
        /// <summary>
        /// These flags live outside the byte array, so they appear neither in GetBytes nor in
        /// Equals; every Populate overwrites all three.
        /// </summary>
        internal bool VM {get; set;}
        internal bool BU {get; set;}
        internal bool FL {get; set;}
        
        /// <summary>
        /// Process-wide layout switches shared by every attribute instance; they decide both the
        /// array length at construction and the offsets the slot accessors use.
        /// </summary>
        private static bool _allowArraysOfParameters;
        private static bool _allowParameterHandlers;
        private static bool _allow16BitStringParameters;

        public AttributeBase(RAMGroup ramGroup, int size)
        {
            _ramGroup = ramGroup;
            // Example: Attribute8Bit passes size 7, so with both switches on the array is 11
            // bytes, with ArraySize at 7..8 and Handler at 9..10; with only arrays on it is 9
            // bytes, with ArraySize at 7..8.
            _attribute = new byte[size + (AllowArraysOfParameters ? 2 : 0) + (AllowParameterHandlers ? 2 : 0)];
            // Flags start cleared; each Populate sets them again.
            FL = false;
            VM = false;
            BU = false;
        }

        /// <summary>
        /// An index to the 'Formats' table in the C# Parameter Table. The value is formed from the U, TE, R, DP and DF bits.
        /// Offset 0..1
        /// </summary>
        public UInt16 FormatIndex
        {
            get 
            {
                return GetShort(0);
            }
            
            set
            {
                SetShort(0, value);
            }
        }
        
        /// <summary>
        /// Changing a switch affects allocation only for attributes constructed afterwards, but it
        /// changes the accessors of existing attributes immediately.
        /// </summary>
        public static bool AllowArraysOfParameters
        {
            get
            {
                return _allowArraysOfParameters;
            }
            
            set
            {
                _allowArraysOfParameters = value;
            }
        }
        
        public static bool AllowParameterHandlers
        {
            get
            {
                return _allowParameterHandlers;
            }
            
            set
            {
                _allowParameterHandlers = value;
            }
        }
        
        public static bool Allow16BitStringParameters
        {
            get
            {
                return _allow16BitStringParameters;
            }

            set
            {
                _allow16BitStringParameters = value;
            }
        }

        public RAMGroup RamGroup
        {
            get
            {
                return _ramGroup;
            }
        }
        
        public UInt16 ArraySize
        {
            get
            { 
                // ArraySize sits just before Handler when handlers are enabled, otherwise in the
                // last two bytes.
                int offset = AllowParameterHandlers ? Length - 4 : Length - 2;
                // When arrays are disabled the getter reports 1 and the setter discards the value,
                // so no bytes are touched.
                return AllowArraysOfParameters ? GetShort((byte)offset) : (UInt16)1;
            }

            set
            {
                int offset = AllowParameterHandlers ? Length - 4 : Length - 2;
                if (AllowArraysOfParameters)
                {
                    SetShort((byte)offset, value);
                }
            }
        }

        public UInt16 Handler
        {
            get
            {
                // Handler is always the last two bytes when enabled; when disabled the getter
                // returns 0 and the setter does nothing.
                int offset = Length - 2;
                return AllowParameterHandlers ? GetShort((byte)offset) : (UInt16)0;
            }

            set
            {
                int offset = Length - 2;
                if (AllowParameterHandlers)
                {
                    SetShort((byte)offset, value);
                }
            }
        }
        
        /// <summary>
        /// Total byte count including the optional slots, fixed at construction.
        /// </summary>
        public int Length
        {
            get
            {
                return _attribute.Length;
            }
        }

        /// <summary>
        /// Reads two bytes big-endian, so bytes 0x12, 0x34 give 0x1234. An offset that would run
        /// past the end raises a Trace assertion and returns 0xFFFF instead of throwing.
        /// </summary>
        protected UInt16 GetShort(byte offset)
        {
            UInt16 retVal = 0xFFFF;
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 2, "Bad offset");
            if (offset <= this._attribute.Length - 2)
            {
                retVal = (UInt16)((this._attribute[offset]<<8) + this._attribute[offset + 1]);                
            }
            return retVal;
        }

        /// <summary>
        /// Writes the high byte first, so 0x1234 becomes 0x12, 0x34; an out-of-range offset only
        /// triggers the assertion and leaves the array unchanged.
        /// </summary>
        protected void SetShort(byte offset, UInt16 value)
        {
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 2, "Bad offset");
            if (offset <= this._attribute.Length - 2)
            {
                this._attribute[offset] = (byte)(value >> 8);
                this._attribute[offset + 1] = (byte)(value & 0xff); 
            }
        }

        /// <summary>
        /// Returns the live array rather than a copy, so writes by the caller change this
        /// attribute, and later setter calls show up in bytes already handed out.
        /// </summary>
        public byte[] GetBytes()
        {
            return _attribute;
        }
        
        /// <summary>
        /// The base version does nothing; each subclass overrides it to fill FormatIndex, its own
        /// fields, the flags and the optional slots.
        /// </summary>
        public virtual void Populate(ParameterObject parameter)
        {
        }

        /// <summary>
        /// Duplicates are not checked; a parameter added twice receives the same index twice.
        /// </summary>
        public void AddParameter(ParameterObject parameter)
        {
            _parameters.Add(parameter);
        }
        
        /// <summary>
        /// Write-only: assigns the value to every parameter registered so far, while parameters
        /// added afterwards are not updated, so AddParameter calls must come first.
        /// </summary>
        public UInt16 AttributeIndex
        {
            set
            {
                foreach (ParameterObject parameter in this._parameters)
                {
                    parameter.AttributeIndex = value;
                }
            }
        }

        /// <summary>
        /// Byte-for-byte comparison of the encoded arrays; RamGroup, the BU, FL and VM flags and
        /// the registered parameters are not compared, so attributes with identical bytes count as
        /// equal even when those differ. Arrays of different length are unequal without scanning.
        /// </summary>
        public virtual bool Equals(AttributeBase other)
        {
            bool equal = (this._attribute.Length == other.Length);
            
            if (equal)
            {
                for (int i = 0; i < this._attribute.Length; i++)
                {
                    if (this._attribute[i] != other._attribute[i])
                    {
                        equal = false;
                        break;
                    }
                }
            }

            return equal;
        }
    }

    /// <summary>
    /// (I)RAM Attribute (1 Bit)
    /// </summary>
    internal class Attribute1Bit : AttributeBase
    {
        /// <summary>
        /// Base size 2 leaves room only for FormatIndex, so range and default are not encoded for
        /// this group.
        /// </summary>
        public Attribute1Bit() : base(RAMGroup.bit1, 2)
        {
        }

        /// <summary>
        /// Copies only FormatIndex, the sign flag and the optional slots; the parameter's Min, Max
        /// and Default are ignored, and an enabled Handler is reset to 0.
        /// </summary>
        public override void Populate(ParameterObject parameter)
        {
            FormatIndex = parameter.FormatIndex;
            BU = !parameter.Signed;
            FL = false;
            VM = false;

            if (AttributeBase.AllowArraysOfParameters)
            {
                this.ArraySize = parameter.ArraySize;
            }

            if (AttributeBase.AllowParameterHandlers)
            {
                this.Handler = 0;
            }
        }
    }

    /// <summary>
    /// (I)RAM Attribute (8 Bit)
    /// </summary>
    internal class Attribute8Bit : AttributeBase
    {
        /// <summary>
        /// Set by Populate to record whether a mnemonic offset was written.
        /// </summary>
        private bool _hasStrings;

        /// <summary>
        /// Base size 7: FormatIndex 0..1, Maximum 2, Minimum 3, Default 4 and
        /// MnemonicsIdTableOffset 5..6, with the optional slots from 7 onwards.
        /// </summary>
        public Attribute8Bit() : base(RAMGroup.bit8, 7)
        {
        }

        /// <summary>
        /// Offset 2
        /// </summary>
        public byte Maximum
        {
            get
            {
                return _attribute[2];
            }

            set
            {
                _attribute[2] = value;
            }
        }

        /// <summary>
        /// Value at offset 3
        /// </summary>
        public byte Minimum
        {
            get
            {
                return _attribute[3];
            }
            
            set
            {
                _attribute[3] = value;
            }
        }

        /// <summary>
        /// In R-mode, the default value.
        /// In NV-mode non signed: pointer to box.
        /// In NV-mode signed: The MSB of the 16 bit pointer to box
        /// Offset 4
        /// </summary>
        public byte Default
        {
            get
            {
                return _attribute[4];
            }
            
            set
            {
                _attribute[4] = value;
            }
        }

        /// <summary>
        /// In C-mode, the pointer to strings (index in strings .tab) if defined, else 0
        /// Offset 5..6
        /// </summary>
        public UInt16 MnemonicsIdTableOffset
        {
            get 
            {
                return GetShort(5);
            }
            
            set
            {
                SetShort(5, value);
            }
        }

        public bool HasStrings
        {
            get
            {
                return _hasStrings;
            }
            
            set
            {
                _hasStrings = value;
            }
        }

        public override void Populate(ParameterObject parameter)
        {
            this.FormatIndex = parameter.FormatIndex;

            if (!parameter.Signed)
            {
                // Unsigned text must parse as 0..255; "256" or "-1" makes byte.Parse throw
                // OverflowException after FormatIndex has already been written.
                this.Minimum = byte.Parse(parameter.Min);
                this.Maximum = byte.Parse(parameter.Max);
                this.Default = byte.Parse(parameter.Default);
            }
            else
            {
                // Signed text is parsed as short and then cut to its low byte in the default
                // unchecked context: "-1" becomes 0xFF and "-128" becomes 0x80. "300" is not
                // rejected but wraps to 0x2C.
                this.Minimum = (byte)short.Parse(parameter.Min);
                this.Maximum = (byte)short.Parse(parameter.Max);
                this.Default = (byte)short.Parse(parameter.Default);
            }

            BU = !parameter.Signed;
            FL = false;
            VM = false;

            if (AttributeBase.AllowArraysOfParameters)
            {
                this.ArraySize = parameter.ArraySize;
            }

            if (AttributeBase.AllowParameterHandlers)
            {
                this.Handler = 0;
            }
            
            if (parameter.MnemonicCollection != null)
            {
                // The mnemonic is looked up with the numeric minimum as key, so Min must be an
                // integer string. The result is cast to the concrete Mnemonic type, which throws
                // InvalidCastException for any other IMnemonic implementation.
                IMnemonic mnemonic = parameter.MnemonicCollection.GetMnemonic(int.Parse(parameter.Min));
                MnemonicsIdTableOffset = ((Mnemonic)mnemonic).IdTableOffset;
                HasStrings = true;
            }
            else
            {
                // Without mnemonics the offset slot is zeroed, so no value from an earlier
                // Populate remains.
                MnemonicsIdTableOffset = 0;
                HasStrings = false;
            }
        }
    }

    /// <summary>
    /// (I)RAM Attribute (16 Bit)
    /// </summary>
    internal class Attribute16Bit : AttributeBase
    {
        private bool _hasStrings;
        
        /// <summary>
        /// Base size 10 adds MnemonicsIdTableOffset at 8..9 only when 16-bit string parameters are
        /// allowed, and 8 bytes end after Default otherwise. Example: with all three switches on
        /// the length is 14, with ArraySize at 10..11 and Handler at 12..13.
        /// </summary>
        public Attribute16Bit() : base(RAMGroup.bit16, Allow16BitStringParameters ? 10 : 8)
        {
        }

        /// <summary>
        /// Offset 2..3
        /// </summary>
        public UInt16 Maximum
        {
            get
            {
                return GetShort(2);
            }
            
            set
            {
                SetShort(2, value);
            }
        }

        /// <summary>
        /// Offset 4..5
        /// </summary>
        public UInt16 Minimum
        {
            get
            {
                return GetShort(4);
            }
            
            set
            {
                SetShort(4, value);
            }
        }

        /// <summary>
        /// Offset 6..7
        /// In R-mode, the default value.
        /// In NV-mode non signed: pointer to box.
        /// In NV-mode signed: The MSB of the 16 bit pointer to box
        /// </summary>
        public UInt16 Default
        {
            get
            {
                return GetShort(6);
            }
            
            set
            {
                SetShort(6, value);
            }
        }

        /// <summary>
        /// Offset 8..9
        /// In C-mode, the pointer to strings (index in strings .tab) if defined, else 0
        /// </summary>
        public UInt16 MnemonicsIdTableOffset
        {
            get 
            {
                // Without the slot, reads give 0 and writes are dropped. The switch must match the
                // one seen by the constructor, or offset 8 lands on the ArraySize slot or past the
                // end.
                return Allow16BitStringParameters ? GetShort(8) : (UInt16)0;
            }
            
            set
            {
                if (Allow16BitStringParameters)
                {
                    SetShort(8, value);
                }
            }
        }
        
        public bool HasStrings
        {
            get
            {
                return _hasStrings;
            }
            
            set
            {
                _hasStrings = value;
            }
        }

        public override void Populate(ParameterObject parameter)
        {
            FormatIndex = parameter.FormatIndex;
            
            if (!parameter.Signed)
            {
                // Unsigned text must be 0..65535 or UInt16.Parse throws.
                Minimum = UInt16.Parse(parameter.Min);
                Maximum = UInt16.Parse(parameter.Max);
                Default = UInt16.Parse(parameter.Default);
            }
            else
            {
                // Signed text is parsed as Int16 (-32768..32767) and stored as its
                // two's-complement bits, so "-2" becomes 0xFFFE.
                Minimum = (UInt16)Int16.Parse(parameter.Min);
                Maximum = (UInt16)Int16.Parse(parameter.Max);
                Default = (UInt16)Int16.Parse(parameter.Default);
            }

            BU = !parameter.Signed;
            FL = false;
            VM = false;

            if (AttributeBase.AllowArraysOfParameters)
            {
                this.ArraySize = parameter.ArraySize;
            }

            if (AttributeBase.AllowParameterHandlers)
            {
                this.Handler = 0;
            }
            
            // Mnemonics are encoded only when the 16-bit string slot exists; otherwise HasStrings
            // stays false even if the parameter has a mnemonic collection.
            if (AttributeBase.Allow16BitStringParameters && parameter.MnemonicCollection != null)
            {
                IMnemonic mnemonic = parameter.MnemonicCollection.GetMnemonic(int.Parse(parameter.Min));
                this.MnemonicsIdTableOffset = ((Mnemonic)mnemonic).IdTableOffset;
                HasStrings = true;
            }
            else
            {
                this.MnemonicsIdTableOffset = 0;
                HasStrings = false;
            }
        }
    }

    /// <summary>
    /// (I)RAM Attribute (32 Bit)
    /// </summary>
    internal class Attribute32Bit : AttributeBase
    {
        /// <summary>
        /// Base size 14: FormatIndex 0..1, Maximum 2..5, Minimum 6..9 and Default 10..13.
        /// </summary>
        public Attribute32Bit() : base(RAMGroup.bit32, 14)
        {
        }

        /// <summary>
        /// Big-endian read of four bytes; an out-of-range offset asserts and returns 0xFFFFFFFF.
        /// </summary>
        protected UInt32 GetUInt32(byte offset)
        {
            UInt32 retVal = 0xFFFFFFFF;
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 4, "Bad offset");
            if (offset <= this._attribute.Length - 4)
            {
                retVal = (UInt32)((this._attribute[offset] << 24) + 
                                  (this._attribute[offset + 1] << 16) +
                                  (this._attribute[offset + 2] << 8) +
                                  this._attribute[offset + 3]);                
            }
            return retVal;
        }

        /// <summary>
        /// Writes the most significant byte first, so 0x3F800000 becomes 3F 80 00 00.
        /// </summary>
        protected void SetUInt32(byte offset, UInt32 value)
        {
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 4, "Bad offset");
            if (offset <= this._attribute.Length - 4)
            {
                this._attribute[offset] = (byte)(value >> 24);
                this._attribute[offset + 1] = (byte)((value >> 16) & 0xff);
                this._attribute[offset + 2] = (byte)((value >> 8) & 0xff); 
                this._attribute[offset + 3] = (byte)(value & 0xff); 
            }
        }

        /// <summary>
        /// Offset 2..5
        /// </summary>
        public UInt32 Maximum
        {
            get
            {
                return GetUInt32(2);
            }
            
            set
            {
                SetUInt32(2, value);
            }
        }

        /// <summary>
        /// Offset 6..9
        /// </summary>
        public UInt32 Minimum
        {
            get
            {
                return GetUInt32(6);
            }
            
            set
            {
                SetUInt32(6, value);
            }
        }

        /// <summary>
        /// Offset 10..13
        /// In mode RAM, this is the object's default value.
        /// In mode NV, all bytes but the least one are set to '0'. If U is set to '1', the less significant byte gives the File number. 
        /// If U is set to '0', it gives the MSB of a 16 bit pointer . The LSB should then be taken in the FL bit in the same table.
        /// </summary>
        public UInt32 Default
        {
            get
            {
                return GetUInt32(10);
            }
            
            set
            {
                SetUInt32(10, value);
            }
        }

        public override void Populate(ParameterObject parameter)
        {
            FormatIndex = parameter.FormatIndex;
            
            // Floating-point text is parsed as float with the current culture, written to the
            // Exchange32 value, and stored through its unsignedInteger member.
            if (parameter.FloatingPoint)
            {
                Exchange32 exchange;
                // Exchange32 is a struct local, and assigning unsignedInteger here makes that
                // field definitely assigned, which the compiler requires before it is read after
                // each floatingPoint write.
                exchange.unsignedInteger = 0;
                
                exchange.floatingPoint = float.Parse(parameter.Min);
                Minimum = exchange.unsignedInteger;
                exchange.floatingPoint = float.Parse(parameter.Max);
                Maximum = exchange.unsignedInteger;
                exchange.floatingPoint = float.Parse(parameter.Default);
                Default = exchange.unsignedInteger;
            }
            else if (!parameter.Signed)
            {
                // Unsigned text must fit 0..4294967295 or UInt32.Parse throws.
                Minimum = UInt32.Parse(parameter.Min);
                Maximum = UInt32.Parse(parameter.Max);
                Default = UInt32.Parse(parameter.Default);
            }
            else
            {
                // Signed text is parsed as Int32 and kept as raw bits, so "-1" is stored as
                // 0xFFFFFFFF.
                Minimum = (UInt32)Int32.Parse(parameter.Min);
                Maximum = (UInt32)Int32.Parse(parameter.Max);
                Default = (UInt32)Int32.Parse(parameter.Default);
            }

            BU = !parameter.Signed;
            // Unlike the 1, 8 and 16 bit groups, FL here records whether the stored bits are a
            // float, while BU still follows Signed alone, even for floating-point parameters.
            FL = parameter.FloatingPoint;
            VM = false;

            if (AttributeBase.AllowArraysOfParameters)
            {
                this.ArraySize = parameter.ArraySize;
            }

            if (AttributeBase.AllowParameterHandlers)
            {
                this.Handler = 0;
            }
        }
    }

    /// <summary>
    /// (I)RAM Attribute (64 Bit)
    /// </summary>
    internal class Attribute64Bit : AttributeBase
    {
        /// <summary>
        /// Base size 26: FormatIndex 0..1, Maximum 2..9, Minimum 10..17 and Default 18..25. With
        /// both optional slots the array grows to 30 bytes, which still fits byte offsets.
        /// </summary>
        public Attribute64Bit() : base(RAMGroup.bit64, 26)
        {
        }

        protected UInt64 GetUInt64(byte offset)
        {
            UInt64 retVal = 0xFFFFFFFFFFFFFFFF;
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 8, "Bad offset");
            if (offset <= this._attribute.Length - 8)
            {
                // Each byte is widened to UInt64 before shifting because an int shift count is
                // taken modulo 32, so shifting an int by 56 would move it only 24 bits.
                retVal = (UInt64)(((UInt64)this._attribute[offset] << 56)     + 
                                  ((UInt64)this._attribute[offset + 1] << 48) +
                                  ((UInt64)this._attribute[offset + 2] << 40) +
                                  ((UInt64)this._attribute[offset + 3] << 32) +
                                  ((UInt64)this._attribute[offset + 4] << 24) +
                                  ((UInt64)this._attribute[offset + 5] << 16) +
                                  ((UInt64)this._attribute[offset + 6] << 8)  +
                                  this._attribute[offset + 7]);                
            }
            return retVal;
        }

        /// <summary>
        /// Writes eight bytes, most significant first; out-of-range offsets assert and leave the
        /// array untouched.
        /// </summary>
        protected void SetUInt64(byte offset, UInt64 value)
        {
            System.Diagnostics.Trace.Assert(offset <= this._attribute.Length - 8, "Bad offset");
            if (offset <= this._attribute.Length - 8)
            {
                this._attribute[offset] = (byte)(value >> 56);
                this._attribute[offset + 1] = (byte)((value >> 48) & 0xff);
                this._attribute[offset + 2] = (byte)((value >> 40) & 0xff);
                this._attribute[offset + 3] = (byte)((value >> 32) & 0xff);
                this._attribute[offset + 4] = (byte)((value >> 24) & 0xff);
                this._attribute[offset + 5] = (byte)((value >> 16) & 0xff);
                this._attribute[offset + 6] = (byte)((value >> 8) & 0xff);
                this._attribute[offset + 7] = (byte)(value & 0xff); 
            }
        }

        /// <summary>
        /// Offest 2..9
        /// </summary>
        public UInt64 Maximum
        {
            get
            {
                return GetUInt64(2);
            }
            
            set
            {
                SetUInt64(2, value);
            }
        }

        /// <summary>
        /// Offset 10..17
        /// </summary>
        public UInt64 Minimum
        {
            get
            {
                return GetUInt64(10);
            }
            
            set
            {
                SetUInt64(10, value);
            }
        }

        /// <summary>
        /// Offset 18..25
        /// In mode RAM, this is the object's default value.
        /// In mode NV, all bytes but the least one are set to '0'. If U is set to '1', the less significant byte gives the File number. 
        /// If U is set to '0', it gives the MSB of a 16 bit pointer . The LSB should then be taken in the FL bit in the same table.
        /// </summary>
        public UInt64 Default
        {
            get
            {
                return GetUInt64(18);
            }
            
            set
            {
                SetUInt64(18, value);
            }
        }

        public override void Populate(ParameterObject parameter)
        {
            FormatIndex = parameter.FormatIndex;

            if (parameter.FloatingPoint)
            {
                // Same handling as the 32-bit group but with double and Exchange64, and
                // double.Parse also uses the current culture.
                Exchange64 exchange;
                exchange.unsignedInteger = 0;
                
                exchange.floatingPoint = double.Parse(parameter.Min);
                Minimum = exchange.unsignedInteger;
                exchange.floatingPoint = double.Parse(parameter.Max);
                Maximum = exchange.unsignedInteger;
                exchange.floatingPoint = double.Parse(parameter.Default);
                Default = exchange.unsignedInteger;
            }
            else if (!parameter.Signed)
            {
                Minimum = UInt64.Parse(parameter.Min);
                Maximum = UInt64.Parse(parameter.Max);
                Default = UInt64.Parse(parameter.Default);
            }
            else
            {
                // Signed text is parsed as Int64 and keeps its bit pattern, so "-1" becomes
                // 0xFFFFFFFFFFFFFFFF.
                Minimum = (UInt64)Int64.Parse(parameter.Min);
                Maximum = (UInt64)Int64.Parse(parameter.Max);
                Default = (UInt64)Int64.Parse(parameter.Default);
            }

            BU = !parameter.Signed;
            FL = parameter.FloatingPoint;
            VM = false;
            
            if (AttributeBase.AllowArraysOfParameters)
            {
                this.ArraySize = parameter.ArraySize;
            }

            if (AttributeBase.AllowParameterHandlers)
            {
                this.Handler = 0;
            }
        }
    }
    
    /// <summary>
    /// Packs flags and small numbers into one 32-bit word: BU bit 0, W 1, NR 2, PT 3, NV 4, NC 5,
    /// RA 6, ND 7, DP 8..11, VM 12, TE 13, DE 14, FI 15, PR 16, DF 17..20, FL 21 and Units 22..29.
    /// The single-flag setters only turn flags on. Example: SetBU, SetDP(2), SetDF(3) and
    /// SetUnits(5) give 0x01460201.
    /// </summary>
    internal class Format : IEquatable<Format>
    {
        private UInt32 _format = 0;
        /// <summary>
        /// Starts at 0xFFFF and is kept apart from the packed word, so it takes no part in
        /// GetHashCode or Equals.
        /// </summary>
        private UInt16 _formatIndex = 0xFFFF;
        
        /// <summary>
        /// Returns the packed word as a number, not a byte array.
        /// </summary>
        internal UInt32 GetBytes
        {
            get
            {
                return _format;
            }
        }

        internal UInt16 FormatIndex
        {
            get
            {
                return _formatIndex;
            }
            
            set
            {
                _formatIndex = value;
            }
        }
        
        internal void SetBU()
        {
            // Each strip mask clears only the bit being set, so the other fields are kept.
            _format &= 0xfffffffe; // Strip bit
            _format |= 0x00000001;  // Set bit
        }

        internal bool GetBU()
        {
            // True when bit 0 is set; the other single-flag getters test their own mask the same
            // way.
            return ((_format & 0x00000001) != 0x00000001) ? false : true;
        }

        internal void SetW()
        {
            _format &= 0xfffffffd; // Strip bit
            _format |= 0x000000002; // Set bit
        }

        internal bool GetW()
        {
            return ((_format & 0x00000002) != 0x00000002) ? false : true;
        }

        internal void SetNR()
        {
            _format &= 0xfffffffb; // Strip bit
            _format |= 0x000000004; // Set bit
        }

        internal bool GetNR()
        {
            return ((_format & 0x00000004) != 0x00000004) ? false : true;
        }

        internal void SetPT()
        {
            _format &= 0xfffffff7; // Strip bit
            _format |= 0x000000008; // Set bit
        }

        internal bool GetPT()
        {
            return ((_format & 0x00000008) != 0x00000008) ? false : true;
        }

        internal void SetNV()
        {
            _format &= 0xffffffef; // Strip bit
            _format |= 0x000000010; // Set bit
        }

        internal bool GetNV()
        {
            return ((_format & 0x000000010) != 0x000000010) ? false : true;
        }

        internal void SetNC()
        {
            _format &= 0xffffffdf; // Strip bit
            _format |= 0x000000020; // Set bit
        }

        internal bool GetNC()
        {
            return ((_format & 0x000000020) != 0x000000020) ? false : true;
        }

        internal void SetRA()
        {
            _format &= 0xffffffbf; // Strip bit
            _format |= 0x000000040; // Set bit
        }

        internal bool GetRA()
        {
            return ((_format & 0x000000040) != 0x000000040) ? false : true;
        }

        internal void SetND()
        {
            _format &= 0xffffff7f; // Strip bit
            _format |= 0x000000080; // Set bit
        }

        internal bool GetND()
        {
            return ((_format & 0x000000080) != 0x000000080) ? false : true;
        }

        internal void SetVM()
        {
            // VM sits at bit 12, above the DP field at bits 8..11, so no single flag uses bits 8
            // to 11.
            _format &= 0x0ffffefff; // Strip bit
            _format |= 0x000001000; // Set bit
        }

        internal bool GetVM()
        {
            return ((_format & 0x000001000) != 0x000001000) ? false : true;
        }

        internal void SetTE()
        {
            _format &= 0x0ffffdfff; // Strip bit
            _format |= 0x000002000; // Set bit
        }

        internal bool GetTE()
        {
            return ((_format & 0x000002000) != 0x000002000) ? false : true;
        }

        internal void SetDE()
        {
            _format &= 0x0ffffbfff; // Strip bit
            _format |= 0x000004000; // Set bit
        }

        internal bool GetDE()
        {
            return ((_format & 0x000004000) != 0x000004000) ? false : true;
        }

        internal void SetFI()
        {
            _format &= 0x0ffff7fff; // Strip bit
            _format |= 0x000008000; // Set bit
        }

        internal bool GetFI()
        {
            return ((_format & 0x000008000) != 0x000008000) ? false : true;
        }

        internal void SetPR()
        {
            _format &= 0x0fffeffff; // Strip bit
            _format |= 0x000010000; // Set bit
        }

        internal bool GetPR()
        {
            return ((_format & 0x000010000) != 0x000010000) ? false : true;
        }

        internal void SetFL()
        {
            // FL is bit 21, just above the DF field at bits 17..20.
            _format &= 0x0ffdfffff; // Strip bit
            _format |= 0x000200000; // Set bit
        }

        internal bool GetFL()
        {
            return ((_format & 0x000200000) != 0x000200000) ? false : true;
        }
        
        internal void SetDP(uint dp)
        {
            // Values above 15 would spill into VM and beyond, so they only raise the assertion and
            // leave the word unchanged; accepted values replace the old DP bits entirely.
            System.Diagnostics.Trace.Assert(dp <= 0xf, "DP out of range.");
            if (dp <= 0xf)
            {
                _format &= 0x0fffff0ff; // Strip bits
                _format |= dp << 8; // Set bits
            }
        }

        internal uint GetDP()
        {
            return (_format >> 8) & 0x000f; // Return bits
        }

        internal void SetDF(uint df)
        {
            System.Diagnostics.Trace.Assert(df <= 0xf, "DF out of range.");
            if (df <= 0xf)
            {
                // The mask clears bits 17..20 only; SetDF(3), for example, ors in 0x00060000.
                _format &= 0x0ffe1ffff; // Strip bits
                _format |= df << 17; // Set bits
            }
        }

        internal uint GetDF()
        {
            return (_format >> 17) & 0x0f; // Return bits
        }

        internal void SetUnits(uint unit)
        {
            // 0x9e needs 8 bits, so the strip mask clears bits 22..29 and the getter reads 8
            // bits.
            System.Diagnostics.Trace.Assert(unit <= 0x9e, "Unit out of range.");
            // Values 0x9F..0xFF would fit the field but are rejected; SetUnits(5), for example,
            // ors in 0x01400000.
            if (unit <= 0x9e)
            {
                _format &= 0xc03fffff; // Strip bits  (mask 1100 0000 0011 1111 1111 1111 1111 1111)
                _format |= unit << 22; // Set bits
            }
        }

        internal uint GetUnits()
        {
            return (_format >> 22) & 0x0ff; // Return bits
        }
        
        /// <summary>
        /// The hash is the packed word cast to int, so two Format objects with the same flags and
        /// fields hash alike whatever their FormatIndex.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)_format;
        }

        public bool Equals(Format other)
        {
            // UInt32.GetHashCode returns the value's bits as an int, so this compares the two
            // packed words exactly: equal means identical flags, DP, DF and Units.
            if (this._format.GetHashCode() != other.GetHashCode())
            {
                return false;
            }
            return true;
        }
    }
}
