// Stand-in for the host platform: the watchdog of a task.
namespace _3S.ElreVia.TaskConfig
{
    public interface IWatchdog
    {
        bool Enabled { get; set; }

        string Time { get; set; }

        string TimeUnit { get; set; }

        string Sensitivity { get; set; }
    }
}
