// Stand-in for the host platform: the user management of the visualizations: its users and its groups.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisuUserManagement
    {
        /// <summary>The users; null where there are none.</summary>
        IVisuUserList GetUser();

        IVisuGroupList GetGroups();
    }
}
