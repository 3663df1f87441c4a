// Stand-in for the host platform: one version of the OnlineApplicationObject interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject2 : IOnlineApplicationObject
    {
        /// <summary>The application's own name, without the device or PLC prefix.</summary>
        string ApplicationName { get; }
    }
}
