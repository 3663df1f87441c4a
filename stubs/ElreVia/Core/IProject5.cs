// Stand-in for the host platform: one version of the Project interface.
namespace _3S.ElreVia.Core
{
    public interface IProject5 : IProject
    {
        /// <summary>The storage profile of the project (the plug-in versions it asks for).</summary>
        bool GetProfile(out _3S.ElreVia.Core.Components.Profile profile, out string stError);
    }
}
