namespace FenveZa.Elrevia.Plugins.Image.Implementation.Strings
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Elrevia.Plugins.Image;
    using MachineControlStudio.Common.Helpers;
    using MachineControlStudio.Common.Utils;
    
    /// <summary>
    /// Builds a string table image: a header, a table of 32-bit string IDs, then the NUL-terminated
    /// UTF-8 strings the IDs point into. Only format V1 is encoded.
    /// </summary>
    internal class StringTableBuilder
    {
        private enum StringItem
        {
            Device,
            Menu,
            Parameter
        }
        
        private enum StringSubItem
        {
            ProgramInterface,
            Name,
            Tooltip,
            Help,
            UnitSymbol,
            UnitQuantity
        }
        
        /// <summary>
        /// The header offsets and lengths are cast to ushort, so a table larger than 65535 bytes
        /// would wrap silently. A null menu throws before anything is built.
        /// </summary>
        public static ByteArrayMerger BuildStringData(StringTableIsoCodes culture, StringTableHeaderVersion version, StringTableFormat format, IMenuObject menu)
        {
            // Start with a fresh sting table
            if (menu == null)
            {
                throw new ApplicationException("StringTableBuilder: The menu object is NULL");
            }
            
            ByteArrayMerger stringTable = new ByteArrayMerger();
            
            // Build header for string table
            var headerData = BuildEmptyStringTableHeader(culture, version, format);
            
            // Pass 1: Gather all the string data
            ByteArrayMerger stringIdData;
            ByteArrayMerger stringsData;
            ProcessMenuStrings(format, menu, out stringIdData, out stringsData);
            
            // Add Strings IDs Table to the string table
            stringTable.Add("Header", headerData.Bytes);
            stringTable.Add("StringsIdsTable", stringIdData.Bytes);

            // Set information into the header
            headerData.Set("StartOfStringsIdsTable", ByteHelper.GetBytes((ushort)stringTable.GetOffset("StringsIdsTable")));
            
            // Add Strings Table to the string table
            stringTable.Add("StringsTable", stringsData.Bytes);

            // Set information into the header
            headerData.Set("StartOfStringsTable", ByteHelper.GetBytes((ushort)stringTable.GetOffset("StringsTable")));
            // This stores the byte count of the ID table, not of the strings section. Each entry
            // is 4 bytes, so 10 IDs give 40.
            headerData.Set("LengthOfStringsTable", ByteHelper.GetBytes((ushort)stringIdData.Bytes.Count()));
            // The size is taken before the padding below, so it leaves out the pad bytes.
            headerData.Set("SizeOfTable", ByteHelper.GetBytes((ushort)stringTable.Bytes.Count()));

            // Set string table header
            stringTable.Set("Header", headerData.Bytes);
            
            // The padding brings the table to a 4-byte multiple before the CRC is computed over
            // it.
            stringTable.AddPadding(4);
            // Calculate checksum (adjust start and length offsets according to string table)
            uint crc = CrcHelper.CalculateCrc(stringTable.Bytes, 6, stringTable.Length);
            // The CRC is set into headerData, and the header is then copied into stringTable
            // again so the returned table carries it.
            headerData.Set("CRC", ByteHelper.GetBytes(crc));
            stringTable.Set("Header", headerData.Bytes);

            return stringTable;
        }
        
        /// <summary>
        /// Creates an empty string table header
        /// </summary>
        private static ByteArrayMerger BuildEmptyStringTableHeader(StringTableIsoCodes culture, StringTableHeaderVersion version, StringTableFormat format)
        {
            // The field order here fixes the byte layout of the header. Reordering the fields
            // changes every offset the device reads.
            ByteArrayMerger header = new ByteArrayMerger();
            
            header.Add("SizeOfTable", ByteHelper.GetBytes((ushort)0));         // Set later, once the other sections have been built.
            header.Add("CRC", ByteHelper.GetBytes(0));                         // Set later, once the other sections have been built.
            header.Add("HeaderVersion", ByteHelper.GetBytes((ushort)version));
            header.Add("IOSCode", ByteHelper.GetBytes((ushort)culture));
            header.Add("FormatVersion", ByteHelper.GetBytes((ushort)format));
            header.Add("StartOfStringsIdsTable", ByteHelper.GetBytes((ushort)0)); // Set later, once the other sections have been built.
            header.Add("StartOfStringsTable", ByteHelper.GetBytes((ushort)0));         // Set later, once the other sections have been built.
            header.Add("LengthOfStringsTable", ByteHelper.GetBytes((ushort)0));         // Set later, once the other sections have been built.
            return header;
        }

        /// <summary>
        /// Each ID packs four fields: bits 31..30 are the item type, bits 29..28 the sub-item, bits
        /// 22..15 the parameter number, and bits 14..0 the string's offset within the strings
        /// section. A menu name at offset 0 gives 0x50000000.
        /// </summary>
        private static void ProcessMenuStrings(StringTableFormat format, IMenuObject menu, out ByteArrayMerger stringIdData, out ByteArrayMerger stringsData)
        {
            stringIdData = new ByteArrayMerger();
            stringsData  = new ByteArrayMerger();

            // Add Menu Entry String ID:
            // 00...Device, 01...Menu, 10...Parameter, 
            // 01..SubItem = Name (String), 
            // 0000...Name String Offset (to String Table)
            uint stringId = (uint)StringItem.Menu << 30;
            
            // The menu name is always the first string added, so its offset is 0.
            stringId |= (uint)StringSubItem.Name << 28;            // Mandatory value in version 1.5 of the string table
            // The 15-bit mask caps string offsets at 32767. A later string beyond that would have
            // its offset truncated and point at the wrong text.
            stringId |= ProcessString(menu.Name, stringsData) & 0x00007FFF;
            stringIdData.Add(ByteHelper.GetBytes(stringId));


            // Every non-empty text of a parameter gets its own ID. A parameter with every text
            // empty adds no entries.
            foreach (IParameterObject parameter in menu.Parameters)
            {
                switch (format)
                {
                    case StringTableFormat.V1:

                        // Add Parameter Entry String ID:
                        // 00...Device, 01...Menu, 10...Parameter, 
                        // 00..SubItem = Program Interface (Name String), 
                        // 0000...Name String Offset (to String Table)
                        stringId = (uint)StringItem.Parameter << 30;
                        
                        if (!String.IsNullOrEmpty(parameter.Name)) // If blank name is added in the table, then the field could not be updated dynamically
                        {
                            // Programming Interface (pr value)
                            stringId |= (uint)StringSubItem.ProgramInterface << 28;                                                                  // The SubItem
                            // Only the low 8 bits of the parameter number survive the mask, so
                            // parameter 300 is stored as 44.
                            stringId |= ((uint)parameter.Number << 15) & 0x007f8000;                                                                 // The parameter number
                            stringId |= ProcessString(parameter.Name, stringsData) & 0x00007FFF;
                            
                            stringIdData.Add(ByteHelper.GetBytes(stringId));
                        }
                        
                        // Add Parameter Entry String ID:
                        // 00...Device, 01...Menu, 10...Parameter, 
                        // 01..SubItem = Name (String), 
                        // 0000...Name String Offset (to String Table)
                        stringId = (uint)StringItem.Parameter << 30;

                        if (!String.IsNullOrEmpty(parameter.Caption))
                        {
                            // Name (Displayed Text) (ne value)
                            stringId |= (uint)StringSubItem.Name << 28;          // The SubItem
                            stringId |= (((uint)parameter.Number) << 15) & 0x007f8000; // The parameter number
                            stringId |= ProcessString(parameter.Caption, stringsData) & 0x00007FFF;
                            
                            stringIdData.Add(ByteHelper.GetBytes(stringId));
                        }
                        
                        // Add Parameter Entry String ID:
                        // 00...Device, 01...Menu, 10...Parameter, 
                        // 10..SubItem = Tooltip (String), 
                        // 0000...Name String Offset (to String Table)
                        stringId = (uint)StringItem.Parameter << 30;

                        if (!String.IsNullOrEmpty(parameter.Tooltip))
                        {
                            // Help/info (op value)
                            stringId |= (uint)StringSubItem.Tooltip << 28;        // The SubItem
                            stringId |= (((uint)parameter.Number) << 15) & 0x007f8000; // The parameter number
                            stringId |= ProcessString(parameter.Tooltip, stringsData) & 0x00007FFF;
                            
                            stringIdData.Add(ByteHelper.GetBytes(stringId));
                        }

                        // Add Parameter Entry String ID:
                        // 00...Device, 01...Menu, 10...Parameter, 
                        // 11..SubItem = Help (String), 
                        // 0000...Name String Offset (to String Table)
                        stringId = (uint)StringItem.Parameter << 30;

                        if (!string.IsNullOrEmpty(parameter.Help))
                        {
                            // Help/info (cv value)
                            stringId |= (uint)StringSubItem.Help << 28;           // The SubItem
                            stringId |= (((uint)parameter.Number) << 15) & 0x007f8000; // The parameter number
                            stringId |= ProcessString(parameter.Help, stringsData) & 0x00007FFF;
                            
                            stringIdData.Add(ByteHelper.GetBytes(stringId));
                        }

                        break;

                    case StringTableFormat.V2:
                    case StringTableFormat.V3:
                        // This throws on the first parameter only, so a V2 or V3 menu with no
                        // parameters still returns a table.
                        throw new NotImplementedException("Only String Table Format V1 is implemented");

                    default:
                        throw new ArgumentOutOfRangeException("format");

                }

            }
        }
        
        /// <summary>
        /// Identical strings are stored once and share one offset, so several IDs can point at the
        /// same bytes.
        /// </summary>
        private static uint ProcessString(string tableString, ByteArrayMerger stringsData) 
        {
            // The text itself is used as the key, so identical strings share one entry.
            if (!stringsData.ContainsKey(tableString))
            {
                stringsData.Add(tableString, GetBytes(tableString));
            }
            
            return (uint)stringsData.GetOffset(tableString); // This is always a 16 bit number, but gets returned as 32 bits.
        }
        
        private static byte[] GetBytes(string str)
        {
            var encoding = new UTF8Encoding();
            // The string is NUL-terminated so the reader can find where each string ends. That
            // terminator is included in the offset of the next string.
            str += '\0';
            return encoding.GetBytes(str);
        }
    }
}
