// Stand-in for the host platform: a place in the code where a breakpoint can be set.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IBreakpoint
    {
        /// <summary>The code offset that follows the breakpoint's code when it runs on.</summary>
        void AddAssemblySuccessor(int nOffset);

        /// <summary>The code offset of the breakpoint's first instruction.</summary>
        int Offset { get; set; }

        /// <summary>Where the statement of the breakpoint stands in its source.</summary>
        IExprementPosition Position { get; }
    }
}
