// Stand-in for the host platform: the type guids of the host's own commands.

namespace _3S.ElreVia.Core
{
    public static class ElreViaCommands
    {
        public static class Project
        {
            /// <summary>File / Open Project.</summary>
            public static readonly System.Guid OpenProject = new System.Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
        }
    }
}
