using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A position in a visualization: the element it addresses (-1: none), packed into the position of a message
    /// (its low 16 bits; a position inside the element in the next 16); for the checks also the type node inside the element and the configured input (event and
    /// action number) it points at. What the position points at inside the element is its kind (bits 32 to 34), whose
    /// value (the type node's id, the event and action number, the additional position) takes bits 16 to 31; flags
    /// from bit 35 (see Position).
    /// </summary>
    [TypeGuid("{7A3E5C19-2B84-4D6F-9E01-C85B4A2D3F67}")]
    public partial class VisualSourcePosition : IVisualSourcePosition2, ICloneable, IVisualSourcePosition11, IVisualSourcePosition6, IVisualSourcePosition9, IVisualSourcePosition10
    {
        public bool CompilePosition { get; set; }

        public long TypeNodeId { get; set; } = -1;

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
                    return (1L << 49) | VisuManagerGeneralPosition;
                if (IsVisuClientPosition)
                    return (1L << 48) | VisuClientPosition;
                PositionKind kind = Kind;
                ushort usValue = kind == PositionKind.TypeNode ? (ushort)TypeNodeId
                    : kind == PositionKind.ConfiguredInput ? (ushort)((byte)ConfiguredInputEventNr << 8 | (byte)ConfiguredInputActionNr)
                    : kind == PositionKind.AdditionalElementPosition ? _usAdditionalElementPosition
                    : ElementSpecificPosition;
                return (ushort)ElementNumber | (long)usValue << 16 | (long)kind << 32 | Flag(CompilePosition, 35) | Flag(IsSubValue, 36)
                    | Flag(IsSubValueConversion, 37) | Flag(IsVisuBackgroundColor, 38) | Flag(IsVisuBackgroundImage, 39)
                    | (long)(ConfiguredInputActionData & 63) << 40;
            }
            set
            {
                ElementNumber = (short)(value & 0xFFFF);
                ushort usValue = (ushort)(value >> 16 & 0xFFFF);
                PositionKind kind = (PositionKind)(value >> 32 & 7);
                TypeNodeId = kind == PositionKind.TypeNode ? (short)usValue : -1;
                ConfiguredInput = kind == PositionKind.ConfiguredInput;
                ConfiguredInputEventNr = ConfiguredInput ? usValue >> 8 : -1;
                ConfiguredInputActionNr = ConfiguredInput ? usValue & 0xFF : -1;
                ElementName = kind == PositionKind.ElementName;
                _bElementSpecificPosition = kind == PositionKind.ElementSpecific;
                ElementSpecificPosition = kind == PositionKind.ElementSpecific || kind == PositionKind.None ? usValue : (ushort)0;
                _bAdditionalElementPosition = kind == PositionKind.AdditionalElementPosition;
                _usAdditionalElementPosition = _bAdditionalElementPosition ? usValue : (ushort)0;
                VisuBackground = kind == PositionKind.VisuBackground;
                CompilePosition = (value & 1L << 35) != 0;
                IsSubValue = (value & 1L << 36) != 0;
                IsSubValueConversion = (value & 1L << 37) != 0;
                IsVisuBackgroundColor = (value & 1L << 38) != 0;
                IsVisuBackgroundImage = (value & 1L << 39) != 0;
                ConfiguredInputActionData = (int)(value >> 40 & 63);
            }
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

        public void SetElementSpecificPosition(ushort usPosition)
        {
            ElementSpecificPosition = usPosition;
            _bElementSpecificPosition = true;
        }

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

        /// <summary>What the position points at inside the element (bits 32 to 34 of Position).</summary>
        private enum PositionKind
        {
            None,
            TypeNode,
            ConfiguredInput,
            ElementName,
            ElementSpecific,
            AdditionalElementPosition,
            VisuBackground
        }

        private PositionKind Kind =>
            IsTypeNodePosition ? PositionKind.TypeNode
            : ConfiguredInput ? PositionKind.ConfiguredInput
            : ElementName ? PositionKind.ElementName
            : _bElementSpecificPosition ? PositionKind.ElementSpecific
            : _bAdditionalElementPosition ? PositionKind.AdditionalElementPosition
            : VisuBackground ? PositionKind.VisuBackground
            : PositionKind.None;

        private static long Flag(bool bFlag, int nBit) => bFlag ? 1L << nBit : 0L;

        private bool _bElementSpecificPosition;

        private bool _bAdditionalElementPosition;

        private ushort _usAdditionalElementPosition;

        public bool IsTypeNodePosition => TypeNodeId != -1;

        short IVisualSourcePosition8.TypeNodeId => (short)TypeNodeId;

        public void SetTypeNodeId(long lTypeNodeId) => TypeNodeId = lTypeNodeId;

        /// <summary>The data of the configured input's action (0 to 63).</summary>
        public int ConfiguredInputActionData { get; set; }

        public bool ElementName { get; set; }

        public void SetElementName(bool bElementName) => ElementName = bElementName;

        public bool IsElementSpecificPosition(ref ushort usPosition)
        {
            if (_bElementSpecificPosition)
                usPosition = ElementSpecificPosition;
            return _bElementSpecificPosition;
        }

        /// <summary>The visualization's background (the element number is -1): its colour or its image.</summary>
        public bool VisuBackground { get; set; }

        public bool IsVisuBackgroundColor { get; set; }

        public bool IsVisuBackgroundImage { get; set; }

        /// <summary>A type node's sub-value (a constant's expression, a variable's conversion).</summary>
        public bool IsSubValue { get; set; }

        public bool IsSubValueConversion { get; set; }

        /// <summary>A property of the element that no type node holds: 0 the animation's duration, 1 bring to the foreground.</summary>
        public bool IsAdditionalElementPosition() => _bAdditionalElementPosition;

        public void SetAdditionalElementPosition(ushort usPosition)
        {
            _usAdditionalElementPosition = usPosition;
            _bAdditionalElementPosition = true;
        }

        /// <summary>The property view's node of the additional position (the editor's GetSelection gives these ids).</summary>
        public string PropertyViewNodeId =>
            !_bAdditionalElementPosition ? null : _usAdditionalElementPosition == 1 ? "BringToForeground" : _usAdditionalElementPosition == 0 ? "AnimationDuration" : null;

        /// <summary>A position in the visual manager's general settings (bit 49; the setting's number in the low 32 bits).</summary>
        public bool IsVisuManagerGeneralPosition { get; set; }

        public uint VisuManagerGeneralPosition { get; set; }

        /// <summary>A position in a visualization client's settings (bit 48; what it is in the low 32 bits).</summary>
        public bool IsVisuClientPosition { get; set; }

        public uint VisuClientPosition { get; set; }

        /// <summary>The places in a client's settings that generated code reports its messages at.</summary>
        public enum VisuClientPositionType : uint
        {
            SetStartVisuMethodCall = 1
        }

        /// <summary>The position as the pragma that generated code puts before the code it stands for.</summary>
        public string PositionPragma => "{p " + Position + "}";

        /// <summary>Whether the position stands for the element's code in any of the generated methods (not in one alone).</summary>
        public bool AnyGeneratedMethod { get; set; }
    }
}
