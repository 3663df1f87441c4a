// Stand-in for the host platform: an expression the device monitors: its variable, the value prepared for it and whether it is forced.

namespace _3S.ElreVia.Core.Online
{
    public interface IMonitoringExpression
    {
        _3S.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }

        object PreparedValue { get; set; }

        /// <summary>The prepared value as the device holds it (the bytes of its type).</summary>
        byte[] PreparedRawValue { get; }

        bool Forced { get; }

        VarRefState State { get; set; }

        bool MonitoringSuspended { get; }

        /// <summary>The value read, as the device holds it.</summary>
        byte[] RawValue { get; set; }

        /// <summary>When the value was read last.</summary>
        System.DateTime Timestamp { get; }
    }
}
