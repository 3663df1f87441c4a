// Stand-in for the host platform: a breakpoint of an application.
namespace _3S.ElreVia.Breakpoints
{
    public interface IBP
    {
        /// <summary>Whether the breakpoint is enabled.</summary>
        bool IsEnabled { get; }
    }
}
