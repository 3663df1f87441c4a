// Stand-in for the host platform: how the last read of a watched variable went.
namespace _3S.ElreVia.Core.Online
{
    public enum VarRefState
    {
        None,
        Succeeded,
        /// <summary>The name some callers use for a read that succeeded.</summary>
        Ok = Succeeded,
        RefNotFound,
        NotLoggedIn,
        NoApplication,
        // The states of a monitored value: being read, read and current, not readable, of a kind the device cannot read.
        Pending,
        UpToDate,
        Invalid,
        Unsupported,
    }
}
