// Stand-in for the host platform: the user management of the visualizations, kept in memory (set in the visual
// manager's editor, which is not in the repository): groups by id and name, users with their group; run by the
// runtime where RtsBased. Its user file for the runtime: a line a user, "name;group name" (the form is a guess:
// the runtime's file form is in no file).
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class VisuUserManagement : IVisuUserManagement4
    {
        private readonly Groups _groups = new Groups();
        private readonly Users _users = new Users();

        public bool RtsBased { get; set; }

        public void AddGroup(int nId, string stName) => _groups.Names[nId] = stName;

        public void AddUser(string stName, int nGroupId) => _users.Entries.Add(new KeyValuePair<string, int>(stName, nGroupId));

        /// <summary>The users; null where there are none.</summary>
        public IVisuUserList GetUser() => _users.Entries.Count > 0 ? _users : null;

        public IVisuGroupList GetGroups() => _groups;

        private sealed class Groups : IVisuGroupList
        {
            public Dictionary<int, string> Names { get; } = new Dictionary<int, string>();
        }

        private sealed class Users : IVisuUserList
        {
            public List<KeyValuePair<string, int>> Entries { get; } = new List<KeyValuePair<string, int>>();

            /// <summary>A line a user: its name and its group's name (empty where the groups have none of its id).</summary>
            public void Dump(StreamWriter writer, IVisuGroupList groups, IVisuUserManagement userManagement)
            {
                var names = (groups as Groups)?.Names ?? new Dictionary<int, string>();
                foreach (var user in Entries)
                    writer.WriteLine(user.Key + ";" + (names.TryGetValue(user.Value, out string stGroup) ? stGroup : string.Empty));
            }
        }
    }
}
