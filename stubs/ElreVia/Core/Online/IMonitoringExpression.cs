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
    }
}
