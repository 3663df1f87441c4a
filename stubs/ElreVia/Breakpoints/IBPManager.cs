// Stand-in for the host platform: the breakpoint manager (the breakpoints set in each application).
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Breakpoints
{
    public interface IBPManager
    {
        /// <summary>The breakpoints set in the application.</summary>
        IEnumerable<IBP> GetBreakpoints(Guid applicationGuid);

        /// <summary>Enables the breakpoint (the controller stops there again).</summary>
        void EnableBreakpoint(IBP bp);
    }
}
