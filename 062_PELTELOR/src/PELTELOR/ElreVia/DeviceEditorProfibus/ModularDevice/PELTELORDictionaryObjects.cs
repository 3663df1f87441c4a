/*
 * Plain data holders for object dictionary entries: DictionaryObject carries index, subindex,
 * type, bit size and name, SDO adds the serialized payload and its per-subindex elements, and PDO
 * adds a list of mapped entries and an EthercatPDOType. Callers such as SDOBuilder.CreateSDO fill
 * in the values; these classes compute nothing themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using _3S.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    internal class DictionaryObject : IDictionaryObject
    {
        public DictionaryObject()
        {
        }

        public DictionaryObject(uint index, ushort subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
        }
        private UInt32 index;
        public UInt32 Index
        {
            set { this.index = value; }
            get { return index; }
        }

        private UInt16 subIndex;
        public UInt16 SubIndex
        {
            set { this.subIndex = value; }
            get { return subIndex; }
        }

        private EthercatType type;
        public EthercatType Type
        {
            set { this.type = value; }
            get { return type; }
        }

        /// <summary>
        /// Size of the value in bits; for SDOs built by SDOBuilder this is the payload length times
        /// 8.
        /// </summary>
        private uint bitSize;
        public uint BitSize
        {
            set { this.bitSize = value; }
            get { return bitSize; }
        }

        private string name;
        public string Name
        {
            set { this.name = value; }
            get { return name; }
        }
    }

    [DebuggerDisplay("{Index} {Name}"),
        DebuggerTypeProxy(typeof(SDO.DebugView))
    ]
    internal class SDO : DictionaryObject, ISDO
    {

        public SDO()
        {
        }

        public SDO(uint index, ushort subIndex)
            : base(index, subIndex)
        {

        }

        /// <summary>
        /// Set to true by SDOBuilder.CreateSDO, whose payload covers all subindices at once behind
        /// a leading entry count.
        /// </summary>
        private bool isCompleteAccess;
        public bool IsCompleteAccess
        {
            set { this.isCompleteAccess = value; }
            get { return isCompleteAccess; }
        }

        /// <summary>
        /// Holds the serialized bytes for SDOs from SDOBuilder; SDOBuilder.GetBitSize casts it to
        /// byte[] when Type is BINARY, so any other object here makes that call throw.
        /// </summary>
        private object data;
        public object Data
        {
            set { this.data = value; }
            get { return data; }
        }

        /// <summary>
        /// Keyed by subindex, so enumerating Values yields elements in ascending subindex order,
        /// which is the order CreateData writes them.
        /// </summary>
        private SortedDictionary<int, DataObjectElement> entries = new SortedDictionary<int, DataObjectElement>();
        public SortedDictionary<int, DataObjectElement> Entries
        {
            set { this.entries = value; }
            get { return entries; }
        }

        internal class DebugView
        {
            SDO sdo;

            public DebugView(SDO sdo)
            {
                this.sdo = sdo;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public DataObjectElement[] SDOElements
            {
                get
                {
                    // Copies the values into an array so the debugger lists the elements flat, in
                    // subindex order.
                    return new List<DataObjectElement>(sdo.entries.Values).ToArray();
                }
            }
        }


    }

    internal class PDO : DictionaryObject, IPDO
    {
        public PDO()
        {
        }

        /// <summary>
        /// Only the index is set; SubIndex stays 0.
        /// </summary>
        public PDO(uint index)
        {
            Index = index;
        }

        public void CreateEntry(uint index, ushort subindex, String name, Type dataType)
        {
        }

        private List<IDictionaryObject> entries = new List<IDictionaryObject>();
        public List<IDictionaryObject> Entries
        {
            set { this.entries = value; }
            get { return entries; }
        }

        private EthercatPDOType ioType;
        public EthercatPDOType IOType
        {
            set { this.ioType = value; }
            get { return ioType; }
        }


    }

}
