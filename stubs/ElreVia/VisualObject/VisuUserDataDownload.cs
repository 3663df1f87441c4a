// Stand-in for the host platform: when the user file of the visualizations' user management is downloaded.
namespace _3S.ElreVia.VisualObject
{
    public enum VisuUserDataDownload
    {
        /// <summary>Downloaded; the runtime keeps a user file that it has already.</summary>
        ConditionalDownload,

        AlwaysDownload,

        /// <summary>Not downloaded (the user is asked where the runtime has no user file yet).</summary>
        DoNotDownload,
    }
}
