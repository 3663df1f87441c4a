// Stand-in for the maker's comms server library: how a device resets (the number a request carries).
namespace FenveZa.CommsServer
{
    public enum ResetType
    {
        Normal = 0,
        Hardware = 1,
        /// <summary>The plain reset (as Normal).</summary>
        Simple = Normal,
        /// <summary>Only the user program restarts (a warm reset).</summary>
        CodeOnly = 2,
    }
}
