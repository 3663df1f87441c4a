namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// A parameter group number (SAE J1939-21): reserved bit 17, data page bit 16, PDU format bits
    /// 8..15, PDU specific bits 0..7. A PDU format up to 239 (PDU1) makes the PDU specific byte the
    /// destination address: the group is point-to-point; above (PDU2) it is a broadcast.
    /// </summary>
    public class PGN
    {
        public uint uiPGN { get; set; }

        public byte PDUFormat
        {
            get { return (byte)((uiPGN >> 8) & 0xFF); }
            set { uiPGN = (uiPGN & ~0xFF00u) | ((uint)value << 8); }
        }

        public byte PDUSpecific
        {
            get { return (byte)(uiPGN & 0xFF); }
            set { uiPGN = (uiPGN & ~0xFFu) | value; }
        }

        public byte DataPage
        {
            get { return (byte)((uiPGN >> 16) & 0x1); }
            set { uiPGN = (uiPGN & ~0x10000u) | ((uint)(value & 0x1) << 16); }
        }

        public byte Reserved
        {
            get { return (byte)((uiPGN >> 17) & 0x1); }
            set { uiPGN = (uiPGN & ~0x20000u) | ((uint)(value & 0x1) << 17); }
        }

        public ParameterGroup.PGType Type
        {
            get { return PDUFormat <= 0xEF ? ParameterGroup.PGType.P2P : ParameterGroup.PGType.BROADCAST; }
        }
    }
}
