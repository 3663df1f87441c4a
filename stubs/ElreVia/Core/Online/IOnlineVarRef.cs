// Stand-in for the host platform: a watched variable of an online application.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineVarRef
    {
        VarRefState State { get; }

        /// <summary>The watched expression.</summary>
        _3S.ElreVia.Core.LanguageModel.IExpression Expression { get; }

        bool Forced { get; }

        /// <summary>Why the value cannot be read, as the user reads it.</summary>
        string GetStateMessage();

        /// <summary>The value as the device holds it (little endian bytes of its type).</summary>
        byte[] RawValue { get; }

        object Value { get; }

        /// <summary>The value that the next WriteVariables writes.</summary>
        object PreparedValue { get; set; }

        /// <summary>Raised when a new value was read.</summary>
        event OnlineVarRefEventHandler Changed;

        void Release();

        /// <summary>No new values are read until ResumeMonitoring.</summary>
        void SuspendMonitoring();

        void ResumeMonitoring();
    }

    public delegate void OnlineVarRefEventHandler(IOnlineVarRef onlineVarRef);
}
