// Stand-in for the host platform: one version of the user management of the visualizations.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisuUserManagement4 : IVisuUserManagement
    {
        /// <summary>The users are managed by the runtime (no user file is downloaded).</summary>
        bool RtsBased { get; }
    }
}
