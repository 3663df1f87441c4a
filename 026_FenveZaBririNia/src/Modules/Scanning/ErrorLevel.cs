/*
 * Severity levels for module scanning messages, ordered from Info to Error.
 */
namespace FenveZa.BririNia.Modules.Scanning
{
    public enum ErrorLevel
    {
        Info,
        Warning,
        Error
    }
}
