/*
 * Builds drive program images and custom-menu blocks as components, then reads the composed bytes
 * back to check where each part lands. Every component comes from the host fixture's shared
 * component manager through Create, by its type GUID. NewImage gives most tests the same starting
 * image. U16 and U32 read big-endian words and double words out of the bytes, and the asserts
 * follow the offsets that the image's header and GetOffsetTo report. Most checks look at the
 * length word and CRC at the front of a block, the string and mode tables, and the per-menu
 * layout.
 */
using System;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.Image;
using FenveZa.MachineControlStudio.Common.Helpers;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 038/039: the drive program image and its custom menus, created as components.</summary>
    [Collection("Host")]
    public class ImageTests
    {
        /// <summary>
        /// Component type GUIDs that Create passes to the component manager: the image, the reader
        /// of uploaded images, and the stand-alone custom-menu block.
        /// </summary>
        private static readonly Guid DriveImage = new Guid("B8957954-A09B-4353-9EEF-B9BFB233CEE2");
        private static readonly Guid Reader = new Guid("C51C2674-F8CF-45CE-9BD5-116696224305");
        private static readonly Guid MenusWithCrc = new Guid("2F04F2DD-65CA-425B-8E1F-B42E52D45002");
        /// <summary>
        /// Fixed program bytes; the layout test expects them unchanged from byte 8 of the composed
        /// image.
        /// </summary>
        private static readonly byte[] Program = { 0x4E, 0x71, 0x4E, 0x71, 0x4E, 0x75 };

        private static T Create<T>(Guid type) => ComponentManager.Singleton.CreateInstance<T>(type);

        /// <summary>
        /// Big-endian 16-bit read: bytes 0x01, 0x2C at i give 0x012C, which is 300.
        /// </summary>
        private static int U16(byte[] b, int i) => (b[i] << 8) | b[i + 1];

        /// <summary>
        /// Big-endian 32-bit read, high word first: bytes 00 01 00 0C give 0x0001000C.
        /// </summary>
        private static uint U32(byte[] b, int i) => (uint)((U16(b, i) << 16) | U16(b, i + 2));

        /// <summary>
        /// Searches b for part as a contiguous run, comparing a window of part's length at each
        /// start index of the range.
        /// </summary>
        private static bool Contains(byte[] b, byte[] part) => Enumerable.Range(0, b.Length - part.Length).Any(i => b.Skip(i).Take(part.Length).SequenceEqual(part));

        /// <summary>An image of the program, two program-information strings (one empty) and menu 30 with a
        /// 16-bit parameter and an 8-bit one that has the mnemonics Off/On.</summary>
        private static IImageObject NewImage()
        {
            var image = Create<IImageObject>(DriveImage);
            image.Program = Program;
            // Stored as the first double word at the header offset, where the layout test expects
            // 0x1234.
            image.ProgramID = 0x1234;
            image.NewProgramInformationString(ProgramInformationStringId.Title, "Conveyor");
            // The empty author string is left out of the composed table, so the count there is 2,
            // not 3.
            image.NewProgramInformationString(ProgramInformationStringId.Author, "");
            image.NewProgramInformationString(ProgramInformationStringId.Version, "1.2");
            // One menu under both modes 1 and 2, so both entries of the mode table point at the
            // same menu.
            IMenuObject menu = image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1, 2 });
            // The layout test reads Max 1500 and Default 100 back from this parameter's 16-bit
            // attribute record.
            IParameterObject speed = menu.NewParameter(1, RAMGroup._16Bit, RAMType.UserSave);
            speed.Max = "1500";
            speed.Default = "100";
            IParameterObject mode = menu.NewParameter(2, RAMGroup._8Bit, RAMType.Volatile);
            mode.Max = "1";
            mode.SetMnemonicCollectionName("OnOff");
            // Mnemonic 0 is written as FF FF, length 3, "Off" and mnemonic 1 as FF FE, length 2,
            // "On"; the layout test searches the menu for both runs.
            mode.MnemonicCollection.GetMnemonic(0).Name = "Off";
            mode.MnemonicCollection.GetMnemonic(1).Name = "On";
            return image;
        }

        [Fact]
        public void AComposedImageHoldsItsPartsWhereItsHeaderSays()
        {
            IImageObject image = NewImage();
            byte[] b = image.Image;
            // The first word is the whole image's length, and bytes 2 to 5 hold the CRC of the
            // bytes from offset 6 on.
            Assert.Equal(b.Length, U16(b, 0));
            Assert.Equal(CrcHelper.CalculateCrc(b, 6, b.Length), U32(b, 2));
            Assert.Equal(Program, b.Skip(8).Take(Program.Length));
            // The word at 6 is the header's offset; the header's table offsets are counted from
            // there, while GetOffsetTo gives absolute positions.
            int header = U16(b, 6);
            Assert.Equal(0x1234u, U32(b, header));

            // Program information: the empty string is left out; id and offset of each string.
            int info = image.GetOffsetTo("ProgramInformation");
            Assert.Equal(info, header + U16(b, image.GetOffsetTo("ProgramInformationStringsTableOffset")));
            Assert.Equal(2u, U32(b, info));
            // Each entry is a string id in the high word and an offset from the table start in the
            // low word: 4-byte count plus two 4-byte entries puts the first string at 12;
            // "Conveyor\0" is 9 bytes, so the second starts at 21, which is 0x15.
            Assert.Equal(0x0001000Cu, U32(b, info + 4));
            Assert.Equal("Conveyor\0", Encoding.UTF8.GetString(b, info + 12, 9));
            Assert.Equal(0x00020015u, U32(b, info + 8));
            Assert.Equal("1.2\0", Encoding.UTF8.GetString(b, info + 21, 4));

            // Custom menus: mode table (two modes, each at menu 30 from the header), then menu 30 with its own length and checksum.
            int menus = image.GetOffsetTo("CustomMenus");
            Assert.Equal(menus, header + U16(b, image.GetOffsetTo("CustomisableMenusOffset")));
            // The custom-menus identifier field holds the image's CustomMenuCodeSize.
            Assert.Equal((uint)image.CustomMenuCodeSize, U32(b, image.GetOffsetTo("CustomisableMenusIdentifier")));
            Assert.Equal(2, U16(b, menus));
            // Entries after the count are header-relative menu offsets, one per mode; here both
            // modes resolve to the first menu, which starts 8 bytes after the mode table.
            Assert.Equal(new[] { menus + 8, menus + 8 }, new[] { header + U16(b, menus + 2), header + U16(b, menus + 4) });
            // The menu is cut out by its own length word; it repeats the image's front layout with
            // a CRC from its offset 6, its number at 10 and its subtype at 12.
            byte[] menu = b.Skip(menus + 8).Take(U16(b, menus + 8)).ToArray();
            Assert.Equal(CrcHelper.CalculateCrc(menu, 6, menu.Length), U32(menu, 2));
            Assert.Equal(30, U16(menu, 10));
            Assert.Equal((int)MenuSubType.Parameter, U16(menu, 12));
            // The word at 22 is the menu-relative offset of the 16-bit attribute record, with Max
            // at +2 and Default at +6.
            int attribute16 = U16(menu, 22);
            Assert.Equal(1500, U16(menu, attribute16 + 2));
            Assert.Equal(100, U16(menu, attribute16 + 6));
            Assert.True(Contains(menu, new byte[] { 0xFF, 0xFF, 3, (byte)'O', (byte)'f', (byte)'f' }));
            Assert.True(Contains(menu, new byte[] { 0xFF, 0xFE, 2, (byte)'O', (byte)'n' }));
        }

        /// <summary>With a second menu (mode 3) the mode table counts the modes of both, and mode 3 points at menu 31.</summary>
        [Fact]
        public void TheModeTableCountsTheModesOfEveryMenu()
        {
            IImageObject image = NewImage();
            // Menu 31 brings mode 3, so the table counts 3 modes.
            image.NewCustomMenu(31, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 3 });
            byte[] b = image.Image;
            int menus = image.GetOffsetTo("CustomMenus");
            Assert.Equal(3, U16(b, menus));
            // Mode 3's entry at menus+6 is header-relative; adding the header offset and reading
            // the word at +10 gives menu number 31.
            Assert.Equal(31, U16(b, U16(b, 6) + U16(b, menus + 6) + 10));
        }

        [Fact]
        public void AMenusStringTableCarriesItsCrcAndTextsWithBraces()
        {
            IMenuObject menu = NewImage().GetCustomMenu(30, 1);
            menu.GetParameter(1).Caption = "Speed {rpm}";
            // The menu's string table is built on its own and uses the same length and CRC front
            // as a menu; the braces in a caption are stored verbatim.
            byte[] b = menu.ComposeCustomStrings();
            Assert.Equal(CrcHelper.CalculateCrc(b, 6, b.Length), U32(b, 2));
            Assert.True(Contains(b, Encoding.UTF8.GetBytes("Speed {rpm}")));
        }

        [Fact]
        public void TheReaderFindsTheSourceCodeOfAnUploadedImage()
        {
            IImageObject image = NewImage();
            var withoutSource = Create<IImageObjectReader>(Reader);
            // An image with no source code loads, but the reader reports no source.
            withoutSource.Load(image.Image);
            Assert.False(withoutSource.HasSourcecode);

            byte[] source = Encoding.UTF8.GetBytes("PROGRAM Conveyor\nEND_PROGRAM\n");
            // AddSourceCode returns true once the source is taken into the image, and a new reader
            // of the recomposed image returns the same bytes.
            Assert.True(image.AddSourceCode(source));
            var reader = Create<IImageObjectReader>(Reader);
            reader.Load(image.Image);
            Assert.True(reader.IsLoaded && reader.HasSourcecode);
            Assert.Equal(source, reader.SourceCodeData);
            // Eight zero bytes are refused with InvalidOperationException rather than loaded.
            Assert.Throws<InvalidOperationException>(() => reader.Load(new byte[8]));
        }

        [Fact]
        public void TheCustomMenuBlockStartsWithTheCrcOfItsMenus()
        {
            var menus = Create<ICustomisableMenusWithCrc32>(MenusWithCrc);
            // A new block has no menu to find yet.
            Assert.Null(((FenveZa.Elrevia.Plugins.Image.Implementation.CustomisableMenuWithCrc32)menus).GetCustomMenu(30, 1));
            menus.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1, 2, 3, 4 }).NewParameter(1, RAMGroup._32Bit, RAMType.PowerDownSave).Max = "400";
            menus.NewCustomMenu(31, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1 }).NewParameter(3, RAMGroup._1Bit, RAMType.UserSave).Max = "1";
            // The block is a CRC32 of the bytes from offset 4 on, followed by the menus;
            // CustomMenuSize leaves out those 4 CRC bytes.
            byte[] b = menus.ComposeImage();
            Assert.Equal(menus.MenuCrc32, U32(b, 0));
            Assert.Equal(CrcHelper.CalculateCrc(b, 4, b.Length), menus.MenuCrc32);
            Assert.Equal(b.Length - 4, menus.CustomMenuSize);
            // The first menu's length word at 4 gives the distance to the second, so menu numbers
            // sit at 4+10 and 4+first+10.
            int first = U16(b, 4);
            Assert.Equal(30, U16(b, 4 + 10));
            Assert.Equal(31, U16(b, 4 + first + 10));
            // A second menu 31 whose modes repeat mode 1 of the existing menu 31 is refused.
            Assert.Throws<InvalidOperationException>(() => menus.NewCustomMenu(31, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 2, 1 }));
        }

        /// <summary>One number may hold menus of different modes; a mode that the second of them has is refused,
        /// by the image and by the custom-menu block alike.</summary>
        [Fact]
        public void AModeOfTheSecondMenuOfANumberIsRefused()
        {
            var image = Create<IImageObject>(DriveImage);
            var menus = Create<ICustomisableMenusWithCrc32>(MenusWithCrc);
            // Each pass adds a separate menu 30, one with mode 1 and one with mode 2, to the image
            // and to the block alike.
            foreach (ushort mode in new ushort[] { 1, 2 })
            {
                image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new[] { mode });
                menus.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new[] { mode });
            }
            Assert.Throws<InvalidOperationException>(() => menus.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 2 }));
            Assert.Throws<InvalidOperationException>(() => image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 2 }));
            // The refused call adds nothing, so the image still holds exactly the two menus.
            Assert.Equal(2, image.CustomMenus.Count());
        }

        [Fact]
        public void MenuModesAreOneToFourAndAMenuGoesWithItsLastMode()
        {
            var image = Create<IImageObject>(DriveImage);
            // Mode 5 and mode 0 are outside 1 to 4; the whole call is refused even where the list
            // also holds a valid mode, and no menu is added.
            Assert.Throws<InvalidOperationException>(() => image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1, 5 }));
            Assert.Throws<InvalidOperationException>(() => image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 0 }));
            Assert.Empty(image.CustomMenus);
            image.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1, 2 });
            // Removing mode 1 keeps the menu, still reachable by mode 2; removing its last mode
            // removes the menu.
            image.RemoveCustomMenu(30, 1);
            Assert.Null(image.GetCustomMenu(30, 1));
            Assert.NotNull(image.GetCustomMenu(30, 2));
            image.RemoveCustomMenu(30, 2);
            Assert.Empty(image.CustomMenus);
        }

        [Fact]
        public void LimitsOfMenuMemoryAndImageSizeAreReported()
        {
            IImageObject image = NewImage();
            IMenuObject menu = image.GetCustomMenu(30, 1);
            // An empty string means the menu's memory use is within its limits.
            Assert.Equal("", menu.IsMemoryValid);
            menu.NewParameter(3, RAMGroup._32Bit, RAMType.PowerDownSave);
            menu.NewParameter(4, RAMGroup._32Bit, RAMType.PowerDownSave);
            // Two more 32-bit PowerDownSave parameters go over the allowed count of 1 for that RAM
            // group, and the message begins with that text.
            Assert.StartsWith("Menu cannot contain more than 1 parameters of ram group", menu.IsMemoryValid);

            // With a 64-byte limit, reading Image throws, naming the limit in its message.
            image.MaximumImageSize = 64;
            Assert.Contains("exceeds 64 bytes", Assert.Throws<InvalidOperationException>(() => image.Image).Message);
        }

        [Fact]
        public void EqualAttributesAndFormatsAreStoredOnce()
        {
            var menus = Create<ICustomisableMenusWithCrc32>(MenusWithCrc);
            IMenuObject menu = menus.NewCustomMenu(30, MenuType.Custom, MenuSubType.Parameter, new ushort[] { 1 });
            // Two parameters with equal attributes (16-bit, Volatile, Max 10) share one stored
            // attribute.
            foreach (int number in new[] { 1, 2 })
                menu.NewParameter(number, RAMGroup._16Bit, RAMType.Volatile).Max = "10";
            byte[] m = menu.ComposeCustomMenu();
            // The word at 22 is the attribute table's offset and the word at 32 is the format
            // table's; a gap of 8 means one attribute record.
            Assert.Equal(8, U16(m, 32) - U16(m, 22));   // one 16-bit attribute before the format table
            Assert.InRange(m.Length - U16(m, 32), 4, 7);  // one format word (and padding) ends the menu
        }
    }
}
