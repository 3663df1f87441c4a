/*
 * Task kinds with implicit values 0 to 3; DUP comes first, so it is the default.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public enum TaskType
    {
        DUP,
        NGA,
        STD,
        Other
    }
}
