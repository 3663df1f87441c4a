// Stand-in for the host platform: the host's online help.

namespace _3S.ElreVia.Core.OnlineHelp
{
    public interface IOnlineHelpService
    {
        /// <summary>Shows the help topic (a path in the help).</summary>
        void ShowTopic(string stTopic);
    }
}
