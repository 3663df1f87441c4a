/*
 * Holds one attributed field of an SDO payload object: its subindex, field name, captured value
 * and byte position.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    [DebuggerDisplay("{value, nq}",
        Name = "{subIndex, nq} {name} (offset={byteOffset})",
        Type = "{value.GetType()}"
        )]
    public class DataObjectElement
    {
        internal DataObjectElement(ushort subIndex, String name, object value)
        {
            this.subIndex = subIndex;
            this.name = name;
            this.value = value;
        }

        internal ushort subIndex;
        internal string name;
        internal object value;
        /// <summary>
        /// Position in the serialized payload; CreateSdoElements starts it at 2, just after the
        /// UInt16 entry count.
        /// </summary>
        internal int byteOffset;
    }
}
