// Stand-in for the host platform: one version of the Engine interface.
namespace _3S.ElreVia.Core
{
    public interface IEngine7 : IEngine3
    {
        /// <summary>Tells those who wait for it that the no-UI console is ready.</summary>
        void ReportConsoleReady();

        /// <summary>Raised when the no-UI console is ready (ReportConsoleReady).</summary>
        event EngineStateHandler ConsoleReady;
    }
}
