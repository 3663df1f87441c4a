// Stand-in for the host platform: the breakpoint manager, holding the breakpoints of each
// application in memory (none are set until a caller sets them).
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Breakpoints;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{B7E0C1D2-4A35-4E6F-9081-A2B3C4D5E6F7}")]
    public class BPManager : IBPManager
    {
        private readonly Dictionary<Guid, List<IBP>> _breakpoints = new Dictionary<Guid, List<IBP>>();

        public IEnumerable<IBP> GetBreakpoints(Guid applicationGuid) =>
            _breakpoints.TryGetValue(applicationGuid, out List<IBP> list) ? list.ToArray() : Enumerable.Empty<IBP>();

        public void EnableBreakpoint(IBP bp) => ((Breakpoint)bp).IsEnabled = true;

        private sealed class Breakpoint : IBP
        {
            public bool IsEnabled { get; set; }
        }
    }
}
