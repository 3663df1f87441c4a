using System;
using System.IO;

using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// The 3SExeCodeHeader
    /// </summary>
    internal class _3SExeCodeHeader
    {        
        /// <summary>
        /// Initializes a new instance of the <see cref="_3SExeCodeHeader"/> class.
        /// </summary>
        public _3SExeCodeHeader()
        {
            // Both guids start as 16 zero bytes and are written as-is; a replacement array of
            // another length changes the header size.
            this.DataGuid = new byte[16];
            this.CodeGuid = new byte[16];
        }

        /// <summary>
        /// Gets or sets the header version id.
        /// </summary>
        /// <value>The header version id.</value>
        public int HeaderVersionId { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer device id.
        /// </summary>
        /// <value>The manufacturer device id.</value>
        public int ManufacturerDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the device version.
        /// </summary>
        /// <value>The device version.</value>
        public int DeviceVersion { get; set; }

        /// <summary>
        /// Gets or sets the code GUID.
        /// </summary>
        /// <value>The code GUID.</value>
        public byte[] CodeGuid { get; set; }

        /// <summary>
        /// Gets or sets the data GUID.
        /// </summary>
        /// <value>The data GUID.</value>
        public byte[] DataGuid { get; set; }

        /// <summary>
        /// Gets the size of the header.
        /// </summary>
        /// <value>The size of the header.</value>
        public static ushort HeaderSize
        {
            // The same value is written into the header regardless of the fields' actual sizes.
            get { return (ushort)HeaderVersions.HeaderVersion5Length; }
        }

        /// <summary>
        /// Gets or sets the size of the data.
        /// </summary>
        /// <value>The size of the data.</value>
        public ushort SizeData { get; set; }

        /// <summary>
        /// Gets or sets the offset external func ref table.
        /// </summary>
        /// <value>The offset external func ref table.</value>
        public ushort OffsetExtFuncRefTable { get; set; }

        /// <summary>
        /// Gets or sets the size of the external func ref table.
        /// </summary>
        /// <value>The size of the external func ref table.</value>
        public ushort SizeExtFuncRefTable { get; set; }

        /// <summary>
        /// Gets or sets the highest index external func.
        /// </summary>
        /// <value>The highest index external func.</value>
        public ushort HighestIndexExtFunc { get; set; }

        /// <summary>
        /// Gets or sets the offset global init function.
        /// </summary>
        /// <value>The offset global init function.</value>
        public ushort OffsetGlobalInitFunction { get; set; }

        /// <summary>
        /// Gets or sets the offset to freewheeling task program.
        /// </summary>
        /// <value>The offset to freewheeling task program.</value>
        public ushort OffsetToFreewheelingTaskPrg { get; set; }

        /// <summary>
        /// Gets or sets the offset to cyclic task PRG.
        /// </summary>
        /// <value>The offset to cyclic task PRG.</value>
        public ushort OffsetToCyclicTaskPrg { get; set; }

        /// <summary>
        /// Written between the cyclic task offset and Spare; its position in the sequence is part
        /// of the layout.
        /// </summary>
        public ushort OffsetToSourcecode { get; set; }
        
        /// <summary>
        /// Spare
        /// </summary>
        public ushort Spare { get; set; }

        /// <summary>
        /// Writes the header.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="bMotorola">if set to <c>true</c> [b motorola].</param>
        public void WriteHeader(BinaryWriter writer, bool bMotorola)
        {
            byte[] abByteArray = BitConverter.GetBytes(this.HeaderVersionId);
            // Non-short-circuit & is harmless here since both operands are plain booleans.
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.ManufacturerDeviceId);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.DeviceVersion);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            writer.Write(this.CodeGuid);

            writer.Write(this.DataGuid);

            // HeaderSize is static, so it does not come from the instance.
            abByteArray = BitConverter.GetBytes(HeaderSize);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.SizeData);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.OffsetExtFuncRefTable);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.SizeExtFuncRefTable);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.HighestIndexExtFunc);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.OffsetGlobalInitFunction);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.OffsetToFreewheelingTaskPrg);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.OffsetToCyclicTaskPrg);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);

            abByteArray = BitConverter.GetBytes(this.OffsetToSourcecode);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);
            
            abByteArray = BitConverter.GetBytes(this.Spare);
            if (BitConverter.IsLittleEndian & bMotorola)
            {
                abByteArray = SwapByteArray(abByteArray);
            }

            writer.Write(abByteArray);
        }

        /// <summary>
        /// Swaps the byte array.
        /// </summary>
        /// <param name="abByte">The ab byte.</param>
        public static byte[] SwapByteArray(byte[] abByte)
        {
            // Returns a new reversed array and leaves the input untouched; example: {1,2,3,4}
            // becomes {4,3,2,1}.
            byte[] abSwappedArray = new byte[abByte.Length];
            int nSrcIndex = 0;
            int nDstIndex = abByte.Length - 1;
            while (nSrcIndex < abByte.Length)
            {
                abSwappedArray[nDstIndex] = abByte[nSrcIndex];
                nSrcIndex++;
                nDstIndex--;
            }

            return abSwappedArray;
        }     
    }
}
