// Stand-in for the host platform: how grave a visualization check's finding is.
namespace _3S.ElreVia.VisualObject
{
    public enum VisualErrorSeverity
    {
        Error,
        Warning,
        Information
    }
}
