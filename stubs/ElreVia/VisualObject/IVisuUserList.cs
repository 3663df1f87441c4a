// Stand-in for the host platform: the users of the visualizations' user management.
using System.IO;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisuUserList
    {
        /// <summary>Writes the users with their groups as the runtime's user file.</summary>
        void Dump(StreamWriter writer, IVisuGroupList groups, IVisuUserManagement userManagement);
    }
}
