// Stand-in for the host platform: the web-browser integration (an embedded browser; not rebuilt here): the level of a console message.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBILogSeverity
    {
        Default,
        Verbose,
        Debug = Verbose,
        Info,
        Warning,
        Error,
        Fatal,
        Disable = 99,
    }
}
