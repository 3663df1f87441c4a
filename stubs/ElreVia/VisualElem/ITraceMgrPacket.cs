// Stand-in for the host platform: the trace manager's packet: the variables recorded together and
// the condition under which they are recorded.
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacket
    {
        string PacketName { get; set; }

        string Condition { get; set; }

        /// <summary>The variable whose edge starts the recording.</summary>
        string TriggerVariable { get; set; }

        ITraceMgrVariable[] Variables { get; set; }

        /// <summary>The task in whose cycle the variables are sampled.</summary>
        string TaskName { get; set; }

        /// <summary>Samples are taken every n-th cycle of the task.</summary>
        uint EveryNCycles { get; set; }
    }
}
