// Stand-in for the host platform: the embedded web browser (Chromium) integration: the level of a console message.
namespace _3S.ElreVia.WebBrowserIntegration
{
    public enum WBILogSeverity
    {
        Default,
        Debug,
        Info,
        Warning,
        Error
    }
}
