// Stand-in for the host platform: the host's online help.

namespace _3S.ElreVia.Core.OnlineHelp
{
    public interface IOnlineHelpService
    {
        bool HasContextSensitiveHelp(System.Windows.Forms.Control control, bool bRecursive);

        void ShowContextSensitiveHelp(System.Windows.Forms.Control control);

        /// <summary>Shows the help topic (a path in the help, "file.chm::/page.htm").</summary>
        void ShowTopic(string stTopic);
    }
}
