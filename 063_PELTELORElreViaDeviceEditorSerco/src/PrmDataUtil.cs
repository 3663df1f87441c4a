/*
 * Reads and writes values of a DataType at a byte offset in a parameter buffer, as integers, raw
 * byte arrays or character strings. Each method branches on IsBitfield: a bitfield touches only
 * the one byte at the offset, masked by CreateBitMask, while other types span Size bytes, in
 * little- or big-endian order for integers. Readers tolerate short buffers by treating missing
 * bytes as zero or blank. Writers throw ArgumentOutOfRangeException when the value would not fit,
 * change the passed array in place and return that same array.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    abstract class PrmDataUtil
    {
        public static long GetValue(byte[] data, long lOffset, DataType type)
        {
            return GetValue(data, lOffset, type, false);
        }

        public static long GetValue(byte[] data, long lOffset, DataType type, bool bBigEndian)
        {
            // GetAsUInt64
            long lValue = 0;

            if (type.IsBitfield)
            {
                int nValue = 0;

                if (lOffset >= data.Length)
                    return 0;

                nValue = data[lOffset];

                // Example: byte 0xB4 with bits 2..4 gives mask 0x1C, 0xB4 AND 0x1C is 0x14, and
                // shifting right by 2 yields 5. Bitfields return before the sign step, so they are
                // never negative.
                int nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nValue &= nMask;

                return (byte)(nValue >> type.FirstBit);
            }
            else
            {
                if (!bBigEndian)
                {
                    // Little endian - Turn bytes
                    for (int i = 0; i < type.Size; i++)
                    {
                        // Little endian: byte i lands at bits 8i and up, e.g. bytes 34 12 with
                        // Size 2 give 0x1234. Bytes past the end of the buffer count as zero.
                        long lInner = 0;
                        try
                        {
                            if ((lOffset + i) < data.Length)
                                lInner = ((long)data[lOffset + i]) << (i * 8);
                        }
                        catch { }

                        lValue |= lInner;
                    }
                }
                else
                {
                    // Big endian - Copy directly
                    for (int i = 0; i < type.Size; i++)
                    {
                        long lInner = 0;
                        try
                        {
                            // Big endian: the last byte is the least significant, e.g. bytes 12 34
                            // give 0x1234. Reads past the buffer end are caught and count as zero.
                            lInner = ((long)data[lOffset + type.Size - i - 1]) << (i * 8);
                        }
                        catch { }

                        lValue |= lInner;
                    }
                }

                // Sign extend
                if ((type.IsSigned) && (type.Size < 8) && (lValue & (1L << ((type.Size * 8) - 1))) != 0)
                {
                    // Example: Size 2 and value 0xFFFE have bit 15 set, so every bit from 16 up is
                    // set and the result is -2. Size 8 is skipped because all 64 bits were already
                    // read.
                    lValue |= (-1L) << (type.Size * 8);
                }

                return lValue;
            }
        }


        public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue)
        {
            return SetValue(data, lOffset, type, nValue, false);
        }

        public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue, bool bBigEndian)
        {
            if (type.IsBitfield)
            {
                int nDataValue = 0;
                int nMask = 0;

                // Only the low byte of nValue is used, and bits wider than the field are dropped
                // by the mask. Example: bits 2..4 and value 5 clear mask 0x1C, then OR in (5 << 2)
                // AND 0x1C, which is 0x14.
                int nSetValue = (byte)nValue;

                if (lOffset >= data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                    "Offset has to be smaller than size of data");

                nDataValue = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nDataValue &= ~nMask;
                nDataValue |= (nSetValue << type.FirstBit) & nMask;

                data[lOffset] = (byte)nDataValue;
            }
            else
            {
                // Test if there is enough data to write in
                if (lOffset + type.Size > data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                          "Offset + size has to be smaller than size of data");

                // Bytes of nValue above Size are dropped, e.g. 0x1234 with Size 2 is written 34 12
                // in little endian and 12 34 in big endian.
                long nSetValue = nValue;

                // Little endian - Turn bytes
                if (!bBigEndian)
                {
                    for (int i = 0; i < type.Size; i++)
                    {
                        data[lOffset + i] = (byte)(nSetValue & 255);
                        nSetValue >>= 8;
                    }
                }
                else
                {
                    // Big endian - Copy directly
                    for (int i = (int)(type.Size - 1); i >= 0; i--)
                    {
                        data[lOffset + i] = (byte)(nSetValue & 255);
                        nSetValue >>= 8;
                    }
                }
            }

            return data;
        }

        public static byte[] SetValueAsArray(byte[] data, long lOffset, DataType type, byte[] abyArray)
        {
            if (type.IsBitfield)
            {
                int nDataValue = 0;
                int nMask = 0;

                if (lOffset >= data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                    "Offset has to be smaller than size of data");

                nDataValue = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nDataValue &= ~nMask;
                
                // With FirstBit 0..7 this picks abyArray[0] and shifts it by FirstBit. If the
                // array is empty, data is left untouched, because the cleared field is written
                // back only inside this branch.
                int index = type.FirstBit / 8;
                if (index >= 0 && index < abyArray.Length)
                {
                    byte by = abyArray[index];
                    nDataValue |= (by << (type.FirstBit % 8) ) & nMask;

                    data[lOffset] = (byte)nDataValue;
                }
            }
            else
            {
                if (lOffset + type.Size > data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                          "Offset + size has to be smaller than size of data");

                // Bytes are copied as they come, with no byte order applied. Positions beyond the
                // array length keep their old contents.
                for (int i = 0; i < type.Size; i++)
                {
                    if (i < abyArray.Length)
                        data[lOffset + i] = abyArray[i];
                }
            }

            return data;
        }


        /// <summary>
        /// Example: first bit 2 and last bit 4 give (1 &lt;&lt; 3) - 1 = 7, shifted left by 2 to
        /// 0x1C. The range is inclusive and expects the last bit to be at least the first.
        /// </summary>
        public static int CreateBitMask(int nFirstBit, int nLastBit)
        {
            int nMask = (1 << (nLastBit - nFirstBit + 1)) - 1;
            nMask = nMask << nFirstBit;

            return nMask;
        }

        public static string GetValueAsString(byte[] data, long lOffset, DataType type)
        {
            string stValue = string.Empty;

            if (type.IsBitfield)
            {
                int nValue = 0;
                int nMask = 0;

                if (lOffset >= data.Length)
                    return string.Empty;

                nValue = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nValue &= nMask;

                // The field value itself becomes one character, e.g. a field value of 5 gives the
                // character with code 5, not the digit "5".
                char chStored = (char)(nValue >> type.FirstBit);
                stValue += chStored.ToString();
            }
            else
            {
                for (int i = 0; i < type.Size; i++)
                {
                    // Each byte maps to the character with the same code. Reads past the buffer
                    // give a space, so the result always has exactly Size characters.
                    char chValue = ' ';
                    try
                    {
                        chValue = (char)data[lOffset + i];
                    }
                    catch { }

                    stValue += chValue.ToString();
                }
            }

            return stValue;
        }


        public static byte[] SetValueAsString(byte[] data, long lOffset, DataType type, string stValue)
        {
            if (type.IsBitfield)
            {
                int nDataValue = 0;
                int nMask = 0;

                // Only the low byte of the first character is stored. An empty stValue throws
                // IndexOutOfRangeException here, before the offset check.
                int nSetValue = (byte)stValue.ToCharArray()[0];

                if (lOffset >= data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                    "Offset has to be smaller than size of data");

                nDataValue = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nDataValue &= ~nMask;
                nDataValue |= (nSetValue << type.FirstBit) & nMask;

                data[lOffset] = (byte)nDataValue;
            }
            else
            {
                if (lOffset + type.Size > data.Length)
                    throw new ArgumentOutOfRangeException("lOffset", lOffset,
                                                          "Offset + size has to be smaller than size of data");

                // Characters are cut to their low byte. A longer string is cut at Size, and a
                // shorter one leaves the remaining bytes unchanged rather than padding them.
                char[] ach = stValue.ToCharArray();

                // Big endian and Little endian is the same for strings
                for (int i = 0; (i < type.Size) && (i < ach.Length); i++)
                {
                    data[lOffset + i] = (byte)ach[(int)i];
                }
            }

            return data;
        }
    }
}
