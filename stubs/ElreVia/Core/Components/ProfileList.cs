// Stand-in for the host platform: the installed profiles, read from the plain settings file
// "Profiles.txt" beside the program (one profile name a line; "culture=xx-XX" sets the start-up
// culture; lines starting with # are comments).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace _3S.ElreVia.Core.Components
{
    public class ProfileList
    {
        public const string FileName = "Profiles.txt";
        private readonly List<string> _profiles = new List<string>();

        public ProfileList(string folder)
        {
            string path = Path.Combine(folder ?? string.Empty, FileName);
            if (!File.Exists(path))
                return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("culture=", StringComparison.OrdinalIgnoreCase))
                    StartupCulture = new CultureInfo(line.Substring("culture=".Length));
                else
                    _profiles.Add(line);
            }
        }

        public CultureInfo StartupCulture { get; }

        public string[] GetProfiles() => _profiles.ToArray();

        public Profile GetProfile(string name) => _profiles.Contains(name) ? new Profile(name) : null;
    }
}
