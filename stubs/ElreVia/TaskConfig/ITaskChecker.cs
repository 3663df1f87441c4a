// Stand-in for the host platform: the checks of a task configuration.
namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskChecker
    {
        /// <summary>Whether the text is a valid watchdog sensitivity.</summary>
        bool CheckSensitivity(string stSensitivity);
    }
}
