// Stand-in for the host platform: the state of an application on the controller.
namespace _3S.ElreVia.Core.Online
{
    public enum ApplicationState
    {
        None,
        Run,
        Stop,
        Breakpoint,
        Step,
        SingleCycle,
        System,
        /// <summary>Not known (the connection is gone).</summary>
        Unknown,
        /// <summary>Stopped at a breakpoint.</summary>
        halt_on_bp = Breakpoint,
        run = Run,
        stop = Stop,
        single_cycle = SingleCycle,
        NotLoaded = Unknown + 1,
        NotActive,
        Online,
    }
}
