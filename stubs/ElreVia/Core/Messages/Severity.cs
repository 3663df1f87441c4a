// Stand-in for the host platform: how grave a message is.
namespace _3S.ElreVia.Core.Messages
{
    public enum Severity
    {
        FatalError,
        Error,
        Warning,
        Information,
        Text,
        Hint,
        Success,
        Exception,
    }
}
