using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A position in a visualization: the element it addresses (-1: none), packed into the position of a message
    /// (its low 16 bits; a position inside the element in the next 16); for the checks also the type node inside the element and the configured input (event and
    /// action number) it points at.
    /// </summary>
    [TypeGuid("{7A3E5C19-2B84-4D6F-9E01-C85B4A2D3F67}")]
    public class VisualSourcePosition : IVisualSourcePosition2, ICloneable, IVisualSourcePosition11
    {
        public bool CompilePosition { get; set; }

        public long TypeNodeId { get; set; }

        public bool ConfiguredInput { get; set; }

        public int ConfiguredInputEventNr { get; set; } = -1;

        public int ConfiguredInputActionNr { get; set; } = -1;

        public object Clone() => MemberwiseClone();

        public short ElementNumber { get; set; } = -1;

        public long Position
        {
            get
            {
                if (IsVisuManagerGeneralPosition)
                    return (1L << 46) | VisuManagerGeneralPosition;
                if (IsVisuClientPosition)
                    return (1L << 45) | VisuClientPosition;
                return (ushort)ElementNumber | (long)ElementSpecificPosition << 16;
            }
            set { ElementNumber = (short)(value & 0xFFFF); ElementSpecificPosition = (ushort)(value >> 16 & 0xFFFF); }
        }

        public void SetElementNumber(short nElementNumber)
        {
            ElementNumber = nElementNumber;
        }

        public void SetCompilePosition(bool bCompilePosition) => CompilePosition = bCompilePosition;

        public void SetConfiguredInput(bool bConfiguredInput) => ConfiguredInput = bConfiguredInput;

        public VisualSourcePosition()
        {
        }

        /// <summary>The position a message or a generated pragma carries.</summary>
        public VisualSourcePosition(long lPosition)
        {
            Position = lPosition;
        }

        /// <summary>A position inside the element (a part of it, such as a chart's curve), in bits 16 to 31 of the position.</summary>
        public ushort ElementSpecificPosition { get; private set; }

        public void SetElementSpecificPosition(ushort usPosition) => ElementSpecificPosition = usPosition;

        /// <summary>A position in the visualization's interface editor: the entry's id and the column.</summary>
        public bool HierarchicalPropertyEditorPosition { get; set; }

        public int HierarchicalPropertyColumnIdx { get; set; } = -1;

        public long HierarchicalPropertyNodeId { get; set; } = -1;

        /// <summary>An interface editor's position packs the flag (bit 47), the column (bits 32 to 39) and the entry's id
        /// (its low 32 bits); else the element's position.</summary>
        long IVisualSourcePosition11.Position
        {
            get => HierarchicalPropertyEditorPosition
                ? (1L << 47) | ((long)(byte)HierarchicalPropertyColumnIdx << 32) | (uint)HierarchicalPropertyNodeId
                : Position;
            set
            {
                HierarchicalPropertyEditorPosition = (value & (1L << 47)) != 0;
                if (HierarchicalPropertyEditorPosition)
                {
                    HierarchicalPropertyColumnIdx = (int)((value >> 32) & 0xFF);
                    HierarchicalPropertyNodeId = (uint)value;
                }
                else
                    Position = value;
            }
        }
    

        /// <summary>A position in the visual manager's general settings (bit 46; the setting's number in the low 32 bits).</summary>
        public bool IsVisuManagerGeneralPosition { get; set; }

        public uint VisuManagerGeneralPosition { get; set; }

        /// <summary>A position in a visualization client's settings (bit 45; what it is in the low 32 bits).</summary>
        public bool IsVisuClientPosition { get; set; }

        public uint VisuClientPosition { get; set; }

        /// <summary>The places in a client's settings that generated code reports its messages at.</summary>
        public enum VisuClientPositionType : uint
        {
            SetStartVisuMethodCall = 1
        }

        /// <summary>The position as the pragma that generated code puts before the code it stands for.</summary>
        public string PositionPragma => "{p " + Position + "}";
    }
}
