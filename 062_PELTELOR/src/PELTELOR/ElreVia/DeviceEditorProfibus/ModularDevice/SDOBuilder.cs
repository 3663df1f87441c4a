/*
 * Turns an object whose public fields carry SubindexAttribute into an SDO payload and back. Each
 * such field becomes one entry; the payload is a UInt16 entry count followed by the field values,
 * written and read by BinaryWriter and BinaryReader and therefore little-endian, with byte arrays
 * copied raw and without a length prefix. Only Byte, UInt16, UInt32 and array fields are accepted,
 * and GetType throws for any other type. CreateSDO chains CreateSdoElements, CreateData and
 * GetBitSize, while CreateSdoData and LoadData write and read a payload straight from the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.EthercatModularDevice;
using System.Reflection;
using System.Diagnostics;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    /// <summary>
    /// Attribute class defining the subindex addressed by a data field.
    /// </summary>
    public class SubindexAttribute : Attribute
    {
        /// <summary>
        /// Returns the sub index addressed by the attributed data field.
        /// </summary>
        public ushort SubIndex
        {
            get { return subIndex; }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SubindexAttribute"/>.
        /// </summary>
        /// <param name="subIndex"> the sub index to attribute with</param> 
        public SubindexAttribute(ushort subIndex)
        {
            this.subIndex = subIndex;
        }

        private ushort subIndex;
    }

    /// <summary>
    /// Pairs an object with one of its attributed fields for the debugger, which reads the field's
    /// current value from the object each time it is displayed.
    /// </summary>
    [DebuggerDisplay("{attr.SubIndex, nq} : {field.Name} = {field.GetValue(obj), nq}")]
    public class DataObject
    {
        internal DataObject(object obj, FieldInfo field, SubindexAttribute attr)
        {
            this.obj = obj;
            this.field = field;
            this.attr = attr;
        }

        object obj;
        FieldInfo field;
        SubindexAttribute attr;
    }


    internal class SDOBuilder
    {

        #region Create SDOs

        /// <summary>
        /// The order of steps matters: Data must exist before GetBitSize, which reads its length
        /// because Type is BINARY. A payload of one Byte field and one UInt16 field is 2 + 1 + 2 =
        /// 5 bytes, so BitSize is 40.
        /// </summary>
        internal static SDO CreateSDO(uint index, object data, String name)
        {
            SDO sdo = new SDO(index, 0);
            sdo.Entries = CreateSdoElements(data);
            sdo.Data = CreateData(sdo.Entries.Values);

            sdo.IsCompleteAccess = true;
            sdo.Type = EthercatType.BINARY;
            sdo.BitSize = GetBitSize(sdo);
            sdo.Name = name;

            return sdo;
        }

        internal static SortedDictionary<int, DataObjectElement> CreateSdoElements(object obj)
        {
            Type t = obj.GetType();
            SortedDictionary<int, DataObjectElement> result = new SortedDictionary<int, DataObjectElement>();

            // Offset 2 skips the UInt16 entry count; each later offset adds up the sizes of the
            // fields visited before it, in the order GetFields returns them. For a Byte field
            // followed by a UInt16 field the offsets are 2 and 3.
            int byteOffset = 2;
            foreach (FieldInfo field in t.GetFields())
            {
                foreach (object o in field.GetCustomAttributes(true))
                {

                    // Find the SubIndex attributes...
                    SubindexAttribute attr = o as SubindexAttribute;
                    if (attr != null)
                    {
                        object value = field.GetValue(obj);
                        DataObjectElement el = new DataObjectElement(attr.SubIndex, field.Name, value) { byteOffset = byteOffset };
                        // A second field with the same subindex replaces the first entry here, yet
                        // its size is still added to byteOffset.
                        result[attr.SubIndex] = el;

                        // A null field value makes value.GetType() throw, so every attributed
                        // field, byte arrays included, needs a value.
                        EthercatType type = GetType(value.GetType());
                        int byteSize = 0;
                        switch (type)
                        {
                            case EthercatType.UNSIGNED8: byteSize = 1; break;
                            case EthercatType.UNSIGNED16: byteSize = 2; break;
                            case EthercatType.UNSIGNED32: byteSize = 4; break;
                            // Byte arrays count their actual length, so their size comes from the
                            // instance, not the declared type.
                            case EthercatType.BINARY: byteSize = ((byte[])value).Length; break;
                            default: throw new Exception("Unsupported dataytpe!");
                        }

                        byteOffset += byteSize;
                    }
                }
            }

            return result;
        }

        #endregion

        #region De/serializing data

        /// <summary>
        /// Fills the attributed fields of obj from a payload in ascending subindex order, matching
        /// CreateSdoData. Byte array fields must already hold an array of the expected length,
        /// because that length decides how many bytes are read.
        /// </summary>
        internal static void LoadData(object obj, byte[] data)
        {
            Type t = obj.GetType();

            // sort all fields by subindex
            SortedDictionary<int, FieldInfo> subindices = new SortedDictionary<int, FieldInfo>();
            foreach (FieldInfo field in t.GetFields())
            {
                foreach (object o in field.GetCustomAttributes(true))
                {
                    // Find the SubIndex attributes...
                    SubindexAttribute attr = o as SubindexAttribute;
                    if (attr != null)
                    {
                        // Fill the SubIndex -> FieldInfo dictionary.
                        subindices[attr.SubIndex] = field;
                    }
                }
            }


            // The leading entry count is read and discarded; field positions follow only from the
            // subindex order.
            var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
            // read entry count
            reader.ReadUInt16();


            foreach (FieldInfo field in subindices.Values)
            {
                EthercatType type = GetType(field.FieldType);
                object result = null;
                switch (type)
                {
                    case EthercatType.UNSIGNED8: result = reader.ReadByte(); break;
                    case EthercatType.UNSIGNED16: result = reader.ReadUInt16(); break;
                    case EthercatType.UNSIGNED32: result = reader.ReadUInt32(); break;
                    case EthercatType.BINARY:
                        {
                            var array = (byte[])field.GetValue(obj);
                            // ReadBytes returns fewer bytes at the end of the stream instead of
                            // throwing, so a short payload can leave the field with a shorter
                            // array, whereas the numeric reads throw EndOfStreamException.
                            result = reader.ReadBytes(array.Length);
                            break;
                        }
                    default: throw new Exception("Unsupported dataytpe!");
                }

                // The array field is replaced by the newly read array, not filled in place.
                field.SetValue(obj, result);
            }
        }

        /// <summary>
        /// Writes elements in the order the collection enumerates them, so callers pass
        /// SortedDictionary values to get subindex order. Subindex 1 holding (byte)7 and subindex 2
        /// holding (ushort)0x0102 give 02 00 07 02 01.
        /// </summary>
        internal static byte[] CreateData(ICollection<DataObjectElement> elements)
        {
            MemoryStream ms = new MemoryStream();
            var writer = new System.IO.BinaryWriter(ms);

            writer.Write((UInt16)elements.Count);

            foreach (var elem in elements)
            {
                EthercatType type = GetType(elem.value.GetType());
                switch (type)
                {
                    case EthercatType.UNSIGNED8: writer.Write((byte)elem.value); break;
                    case EthercatType.UNSIGNED16: writer.Write((ushort)elem.value); break;
                    case EthercatType.UNSIGNED32: writer.Write((uint)elem.value); break;
                    // No length prefix is written, so a reader must know each array's length
                    // beforehand.
                    case EthercatType.BINARY: writer.Write((byte[])elem.value); break;
                    default: throw new Exception("Unsupported dataytpe!");
                }
            }

            writer.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// Builds the same layout as CreateData straight from obj's fields, taking each entry's
        /// type from the declared field type rather than from the value.
        /// </summary>
        internal static byte[] CreateSdoData(object obj)
        {
            // sort all fields by subindex
            SortedDictionary<int, FieldInfo> fieldsBySubindex = new SortedDictionary<int, FieldInfo>();

            // get object type
            Type t = obj.GetType();

            // get fields
            Dictionary<int, DataObject> dataObjects = new Dictionary<int, DataObject>();
            foreach (FieldInfo field in t.GetFields())
            {
                foreach (object o in field.GetCustomAttributes(true))
                {
                    // Find the SubIndex attributes...
                    SubindexAttribute attr = o as SubindexAttribute;
                    if (attr != null)
                    {
                        // value
                        object value = field.GetValue(obj);

                        // Fill the SubIndex -> FieldInfo dictionary.
                        fieldsBySubindex[attr.SubIndex] = field;

                        // Fill the SubIndex -> Data object dictionary.
                        DataObject dataObj = new DataObject(obj, field, attr);
                        dataObjects[attr.SubIndex] = dataObj;
                    }
                }
            }

            DataObject[] sortedObjects = new List<DataObject>(dataObjects.Values).ToArray();

            // generate data array
            MemoryStream ms = new MemoryStream();
            var writer = new System.IO.BinaryWriter(ms);

            // number of entries
            writer.Write((UInt16)(fieldsBySubindex.Count));

            // SortedDictionary enumerates in ascending subindex order, the order LoadData reads
            // back, so this output round-trips through LoadData when array fields keep their
            // lengths.
            foreach (var item in fieldsBySubindex)
            {
                var field = item.Value;
                var value = field.GetValue(obj);
                EthercatType type = GetType(field.FieldType);
                switch (type)
                {
                    case EthercatType.UNSIGNED8: writer.Write((byte)value); break;
                    case EthercatType.UNSIGNED16: writer.Write((ushort)value); break;
                    case EthercatType.UNSIGNED32: writer.Write((uint)value); break;
                    case EthercatType.BINARY: writer.Write((byte[])value); break;
                    default: throw new Exception("Unsupported dataytpe!");
                }
            }

            writer.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// IsArray is tested first, so any array type counts as BINARY; the numeric checks need
        /// exact types, so signed or wider integers throw.
        /// </summary>
        private static EthercatType GetType(Type type)
        {
            if (type.IsArray)
                return EthercatType.BINARY;
            else if (type == typeof(Byte))
                return EthercatType.UNSIGNED8;
            else if (type == typeof(UInt16))
                return EthercatType.UNSIGNED16;
            else if (type == typeof(UInt32))
                return EthercatType.UNSIGNED32;
            else
                throw new Exception("Unsupported dataytpe!");
        }
        #endregion

        #region Calculate bit size

        /// <summary>
        /// BINARY sizes come from the payload, so 5 bytes of Data give 40 bits; other types use the
        /// fixed widths below and ignore Data.
        /// </summary>
        internal static uint GetBitSize(ISDO sdo)
        {
            if (sdo.Type == EthercatType.BINARY)
            {
                return (uint)(((byte[])sdo.Data).Length * 8);
            }
            else
            {
                return GetBitSize(sdo.Type);
            }
        }

        /// <summary>
        /// BINARY and any type not listed throw here; the caller handles BINARY before reaching
        /// this.
        /// </summary>
        private static uint GetBitSize(EthercatType ethercatType)
        {
            switch (ethercatType)
            {
                case EthercatType.UNSIGNED8:
                    return 8;
                case EthercatType.UNSIGNED16:
                    return 16;
                case EthercatType.UNSIGNED32:
                    return 32;
                default:
                    throw new Exception("Unkomw dataytew");
            }
        }
        #endregion
    }
}
