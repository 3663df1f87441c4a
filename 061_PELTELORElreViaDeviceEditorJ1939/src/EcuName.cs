/*
 * Packs the fields of a 64-bit J1939 ECU NAME into one UInt64 and exposes each field as a
 * property. Each getter shifts its field down and masks it to the field's width. Each setter acts
 * only when the value differs: it clears the field's bits with a mask, then ORs the new value in
 * at the same shift. The bit numbers in the summaries count from 1, so "bit 64" is bit 63 when
 * shifting.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class EcuName
    {
        /// <summary>
        /// Every field lives in this one value, so setting Name replaces all fields at once.
        /// </summary>
        private UInt64 _name;

        public UInt64 Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// IsArbitraryAddressCapable [bit 64]
        /// </summary>
        public bool IsArbitraryAddressCapable
        {
            get
            {
                // Example: 0x8000000000000000 gives true, and any smaller value gives false.
                return Convert.ToBoolean((_name >> 63) & 0x0001);
            }
            set
            {
                if (IsArbitraryAddressCapable != value)
                {
                    // The setter does nothing when the bit already matches. Clearing first matters
                    // when switching to false, because the following OR can only set bits.
                    _name &= 0x7FFFFFFFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value == true ? 1 : 0) << 63;
                }
            }
        }

        /// <summary>
        /// IndustryGroup [bit 61-63]
        /// </summary>
        public byte IndustryGroup //J1939
        {
            get
            {
                // Three bits at shift 60. The setter's mask 0x8FFFFFFFFFFFFFFF clears bits 60 to
                // 62 and keeps bit 63.
                return (byte)((_name >> 60) & 0x0007);
            }
            set
            {
                if (IndustryGroup != value)
                {
                    // The new value is ORed in without masking, so it is expected to fit the field
                    // width, 0 to 7 here; a wider value would reach the bits above.
                    _name &= 0x8FFFFFFFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 60;
                }
            }
        }

        /// <summary>
        /// VehicleSystemInstance [bit 57-60]
        /// </summary>
        public byte VehicleSystemInstance
        {
            get
            {
                return (byte)((_name >> 56) & 0x000F);
            }
            set
            {
                if (VehicleSystemInstance != value)
                {
                    _name &= 0xF0FFFFFFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 56;
                }
            }
        }

        /// <summary>
        /// VehicleSystem [bit 50-56]
        /// </summary>
        public byte VehicleSystem
        {
            get
            {
                // Seven bits at shift 49, range 0 to 127; the setter's mask clears bits 49 to 55.
                return (byte)((_name >> 49) & 0x007F);
            }
            set
            {
                if (VehicleSystem != value)
                {
                    _name &= 0xFF01FFFFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 49;
                }
            }
        }

        /// <summary>
        /// Reserved [bit 49]
        /// </summary>
        public bool Reserved
        {
            get
            {
                return Convert.ToBoolean((_name >> 48) & 0x0001);
            }
            set
            {
                if (Reserved != value)
                {
                    _name &= 0xFFFEFFFFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value == true ? 1 : 0) << 48;
                }
            }
        }

        /// <summary>
        /// Function [bit 41-48]
        /// </summary>
        public byte Function
        {
            get
            {
                // Example: Name 0x0000120000000000 yields Function 0x12.
                return (byte)((_name >> 40) & 0x00FF);
            }
            set
            {
                if (Function != value)
                {
                    _name &= 0xFFFF00FFFFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 40;
                }
            }
        }

        /// <summary>
        /// FunctionInstance [bit 36-40]
        /// </summary>
        public byte FunctionInstance
        {
            get
            {
                return (byte)((_name >> 35) & 0x001F);
            }
            set
            {
                if (FunctionInstance != value)
                {
                    _name &= 0xFFFFFF07FFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 35;
                }
            }
        }

        /// <summary>
        /// ECUInstance [bit 33-35]
        /// </summary>
        public byte EcuInstance
        {
            get
            {
                return (byte)((_name >> 32) & 0x0007);
            }
            set
            {
                if (EcuInstance != value)
                {
                    _name &= 0xFFFFFFF8FFFFFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 32;
                }
            }
        }

        /// <summary>
        /// ManufacturerCode [bit 22-32]
        /// </summary>
        public ushort ManufacturerCode
        {
            get
            {
                // Eleven bits at shift 21. Example: Name 0x0000000000200005 gives ManufacturerCode
                // 1 and IdentityNumber 5.
                return (ushort)((_name >> 21) & 0x07FF);
            }
            set
            {
                if (ManufacturerCode != value)
                {
                    _name &= 0xFFFFFFFF001FFFFF; // clear the bits
                    // update value
                    Name |= Convert.ToUInt64(value) << 21;
                }
            }
        }

        /// <summary>
        /// IdentityNumber [bit 1-21]
        /// </summary>
        public uint IdentityNumber
        {
            get
            {
                // The lowest 21 bits, with no shift; the setter clears them with
                // 0xFFFFFFFFFFE00000 before ORing the value.
                return (uint)(_name & 0x001FFFFF);
            }
            set
            {
                if (IdentityNumber != value)
                {
                    _name &= 0xFFFFFFFFFFE00000; // clear the bits
                    // update value
                    Name |= value;
                }
            }
        }
    }
}
