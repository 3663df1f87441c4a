using _3S.ElreVia;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.Image;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Elrevia.Plugins.Image.Implementation
{
    /// <summary>
    /// Holds the custom menus of one drive image and builds the image block that starts with a CRC
    /// over everything after it.
    /// </summary>
    [TypeGuid("{2F04F2DD-65CA-425B-8E1F-B42E52D45002}")]
    public class CustomisableMenuWithCrc32 : ICustomisableMenusWithCrc32
    {
        private List<IMenuObject> _customMenusList = new List<IMenuObject>();
        ushort MaximumModeNumber = 4;

        /// <summary>
        /// Throws if any requested mode is already taken by a menu with this number, or lies
        /// outside 1 to MaximumModeNumber; nothing is added when it throws.
        /// </summary>
        public IMenuObject NewCustomMenu(int number, MenuType type, MenuSubType subType, IEnumerable<UInt16> modes)
        {
            if (this._customMenusList == null)
                this._customMenusList = new List<IMenuObject>();

            IMenuObject theMenu = null;
            // Check for duplicate menu.
            foreach (ushort mode in modes)
            {
                // The duplicate check runs before the range check, so an out-of-range mode that is
                // already registered reports as a duplicate.
                theMenu = GetCustomMenu(number, mode);
                if (theMenu != null) throw new InvalidOperationException("Drive image already contains menu number " + number + ", mode " + mode + ".");
                if ((mode == 0) || (mode > MaximumModeNumber)) throw new InvalidOperationException("Mode number " + mode + " is out of range.");
            }

            theMenu = new MenuObject(number, type, subType, modes);
            this._customMenusList.Add(theMenu);
            return theMenu;
        }

        /// <summary>
        /// Layout is a 4-byte CRC followed by the object-format menu array; the CRC covers bytes 4
        /// to the end.
        /// </summary>
        public byte[] ComposeImage()
        {
            var ret = new ByteArrayMerger();
            var offset = 0;

            // Reserve space for the crc.
            ret.Add("CRC", ByteHelper.GetBytes(0U));
            offset += 4;

            var temp = this.ComposeCustomMenuArray(CTProgramImageType.Object, offset);
            if (temp != null)
            {
                ret.Add(temp.Bytes);
                offset += temp.Length;
            }
            if (temp != null) this.CustomMenuSize = temp.Length;

            // Calculated after all menus are appended; adding bytes after this line would leave
            // the stored CRC stale.
            this.MenuCrc32 = CrcHelper.CalculateCrc(ret.Bytes, 4, ret.Length);
            ret.Set("CRC", ByteHelper.GetBytes(this.MenuCrc32));
            return ret.Bytes;
        }

        /// <summary>
        /// Source format writes a mode count, one ushort slot per mode, padding to 4, then menus
        /// whose start offsets are written back into their mode slots.
        /// </summary>
        private ByteArrayMerger ComposeCustomMenuArray(CTProgramImageType imageType, int offsetToModeTable)
        {
            var ret = new ByteArrayMerger();

            if (this._customMenusList != null && this._customMenusList.Count > 0)
            {
                if (imageType == CTProgramImageType.Source)
                {
                    int maxMode = 0;

                    // Count the modes of every menu, one slot each.
                    for (int modeIndex = 0; modeIndex < this._customMenusList.Count; modeIndex++) maxMode += this._customMenusList[modeIndex].Modes.Count();

                    // Stuff the Max Mode and all possible modes into the array.
                    ret.Add("ModeNumber", ByteHelper.GetBytes((ushort)maxMode));
                    for (int menIndex = 0; menIndex < this._customMenusList.Count; menIndex++)
                        foreach (int mode in this._customMenusList[menIndex].Modes) ret.Add("Mode" + mode, ByteHelper.GetBytes((ushort)0));

                    // Aligns the menu data that follows to a 4-byte boundary, so the first menu
                    // starts at a multiple of 4 in this array.
                    ret.AddPadding(4);

                    var offset = offsetToModeTable + ret.Length;

                    // Now set the mode offsets.
                    for (int index = 0; index < this._customMenusList.Count; index++)
                    {
                        var theMenu = this._customMenusList[index];
                        ret.Add("CustomMenu" + index, theMenu.ComposeCustomMenu());
                        foreach (int mode in theMenu.Modes) ret.Set("Mode" + mode, ByteHelper.GetBytes((ushort)offset));
                        // Every offset includes offsetToModeTable, so they are absolute within the
                        // image; for example, with offsetToModeTable 4 and 40 bytes written so
                        // far, the next menu gets offset 44.
                        offset = offsetToModeTable + ret.Length;
                    }
                }
                else if (imageType == CTProgramImageType.Object)
                {
                    for (int index = 0; index < this._customMenusList.Count; index++)
                    {
                        var theMenu = this._customMenusList[index];
                        ret.Add("CustomMenu" + index, theMenu.ComposeCustomMenu());
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same table layout as the source menu array, but the table always holds MaximumModeNumber
        /// slots, numbered 1 to 4, whatever modes the menus use.
        /// </summary>
        private ByteArrayMerger ComposeCustomStringArray(int offsetToModeTable)
        {
            var ret = new ByteArrayMerger();
            if (this._customMenusList.Count > 0)
            {
                // Stuff the Max Mode and all possible modes into the array.
                ret.Add("ModeNumber", ByteHelper.GetBytes(this.MaximumModeNumber));
                for (int modeIndex = 1; modeIndex <= this.MaximumModeNumber; modeIndex++) ret.Add("Mode" + modeIndex, ByteHelper.GetBytes((ushort)0));

                ret.AddPadding(4);
                // With 4 modes the table is 2 + 4*2 = 10 bytes, padded to 12, so the first string
                // block starts at offsetToModeTable + 12.
                var offset = offsetToModeTable + ret.Length;

                // Now set the mode offsets.
                for (int index = 0; index < this._customMenusList.Count; index++)
                {
                    var theMenu = this._customMenusList[index];
                    ret.Add("CustomStrings" + index, theMenu.ComposeCustomStrings());
                    foreach (int mode in theMenu.Modes) ret.Set("Mode" + mode, ByteHelper.GetBytes((ushort)offset));
                    offset = offsetToModeTable + ret.Length;
                }
            }
            return ret;
        }

        public uint MenuCrc32 { get; private set; }

        /// <summary>
        /// Returns the menu only when both number and mode match; menus with this number but
        /// other modes are passed over, so a later menu with the same number is checked too.
        /// </summary>
        public IMenuObject GetCustomMenu(int number, ushort mode)
        {
            IMenuObject ret = null;

            // Check for duplicate menu.
            foreach (IMenuObject theMenu in _customMenusList)
            {
                if (theMenu.Number == number)
                {
                    foreach (ushort theMode in theMenu.Modes)
                    {
                        if (mode == theMode)
                        {
                            ret = theMenu;
                            break;
                        }
                    }
                    if (ret != null) break;
                }
            }
            return ret;
        }

        public int CustomMenuSize { get; private set; }
    }
}
