// Stand-in for the host platform: the trace manager's packet, stored with its variables.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6872DD04-C62A-45D3-B1C6-86039AE1A4A9}")]
    public class TraceMgrPacket : GenericObject2, ITraceMgrPacket, ITraceMgrPacket2, ITraceMgrPacket3
    {
        [DefaultSerialization("PacketName")]
        private string _stPacketName = string.Empty;

        [DefaultSerialization("Condition")]
        private string _stCondition = string.Empty;

        [DefaultSerialization("TriggerVariable")]
        private string _stTriggerVariable = string.Empty;

        [DefaultSerialization("Variables")]
        private ITraceMgrVariable[] _variables = new ITraceMgrVariable[0];

        public string PacketName { get => _stPacketName; set => _stPacketName = value; }

        public string Condition { get => _stCondition; set => _stCondition = value; }

        public string TriggerVariable { get => _stTriggerVariable; set => _stTriggerVariable = value; }

        public ITraceMgrVariable[] Variables { get => _variables; set => _variables = value; }

        [DefaultSerialization("TaskName")]
        private string _stTaskName = string.Empty;

        [DefaultSerialization("EveryNCycles")]
        private uint _uiEveryNCycles = 1;

        [DefaultSerialization("AdditionalRuntimeBufferForNMilliseconds")]
        private uint _uiAdditionalRuntimeBuffer;

        [DefaultSerialization("ResolutionMicroseconds")]
        private bool _bResolutionMicroseconds;

        [DefaultSerialization("BufferEntries")]
        private ulong _ulBufferEntries = 1000;

        public string TaskName { get => _stTaskName; set => _stTaskName = value; }

        public uint EveryNCycles { get => _uiEveryNCycles; set => _uiEveryNCycles = value; }

        public uint AdditionalRuntimeBufferForNMilliseconds { get => _uiAdditionalRuntimeBuffer; set => _uiAdditionalRuntimeBuffer = value; }

        /// <summary>The time axis counts microseconds (LTIME) instead of milliseconds.</summary>
        public bool ResolutionMicroseconds { get => _bResolutionMicroseconds; set => _bResolutionMicroseconds = value; }

        /// <summary>How many samples the runtime keeps for the packet.</summary>
        public ulong BufferEntries { get => _ulBufferEntries; set => _ulBufferEntries = value; }

        /// <summary>A new packet with the default settings (no variables, every cycle).</summary>
        public ITraceMgrPacket CreateDefaultInstance() => new TraceMgrPacket();
    }
}
