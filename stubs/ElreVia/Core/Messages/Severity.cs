// Stand-in for the host platform: how grave a message is.
namespace _3S.ElreVia.Core.Messages
{
    public enum Severity
    {
        Text,
        Information,
        Warning,
        Error,
        FatalError,
    }
}
