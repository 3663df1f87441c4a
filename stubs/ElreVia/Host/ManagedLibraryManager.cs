// Stand-in for the host platform: the library repository: the libraries installed on this machine
// (kept in memory, shared by every instance as the host's repository on disk is), each with its
// project information and the libraries it references. Install puts a library in, as the host's
// "Install library" does. A library is found by its title or its display name "Title, Version (Company)".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectInfoObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}")]
    public class ManagedLibraryManager : IManagedLibraryManager
    {
        private static readonly Regex s_displayName = new Regex(@"^\s*(.+?)\s*,\s*(\d+(?:\.\d+){1,3})\s*\((.+)\)\s*$");

        private static readonly List<IManagedLibrary> s_installed = new List<IManagedLibrary>();

        public IManagedLibraryRepository[] GetAllRepositories() => new IManagedLibraryRepository[] { new Repository() };

        public IManagedLibrary FindLibrary(string stName)
        {
            lock (s_installed)
                return s_installed.FirstOrDefault(l => string.Equals(l.Title, stName, StringComparison.OrdinalIgnoreCase) || string.Equals(l.DisplayName, stName, StringComparison.OrdinalIgnoreCase));
        }

        public IManagedLibrary FindLibrary(string stName, out string stReason)
        {
            IManagedLibrary library = FindLibrary(stName);
            stReason = library == null ? "The library " + stName + " is not installed." : null;
            return library;
        }

        /// <summary>The stand-in keeps one version of a title.</summary>
        public IManagedLibrary[] GetAllLibraries(bool bAllVersions)
        {
            lock (s_installed)
                return s_installed.ToArray();
        }

        /// <summary>Installs the library "Title, Version (Company)" (replacing the one of that title) with its project
        /// information and the libraries it references (display names, or placeholders "#Name").</summary>
        public void Install(string stDisplayName, IDictionary<string, string> projectInfo, params string[] dependencies)
        {
            Match match = s_displayName.Match(stDisplayName);
            if (!match.Success)
                throw new ArgumentException("A library is named \"Title, Version (Company)\": " + stDisplayName);
            var library = new Library(match.Groups[1].Value, new Version(match.Groups[2].Value), match.Groups[3].Value, new Dictionary<string, string>(projectInfo), dependencies);
            lock (s_installed)
            {
                s_installed.RemoveAll(l => string.Equals(l.Title, library.Title, StringComparison.OrdinalIgnoreCase));
                s_installed.Add(library);
            }
        }

        private sealed class Library : PlainObject, IManagedLibrary, IProjectInfoObject
        {
            private readonly Dictionary<string, string> _values;

            public Library(string stTitle, Version version, string stCompany, Dictionary<string, string> values, string[] dependencies)
            {
                Dependencies = dependencies;
                Title = stTitle;
                Version = version;
                Company = stCompany;
                _values = values;
            }

            public string Title { get; }

            public string Company { get; }

            public Version Version { get; }

            public string DisplayName => $"{Title}, {Version} ({Company})";

            public IProjectInfoObject ProjectInfo => this;

            public string[] Dependencies { get; }

            public object GetValue(string stKey) => _values.TryGetValue(stKey, out string value) ? value : null;

            public bool ContainsValue(string stKey) => _values.ContainsKey(stKey);

            public void PutValue(string stKey, object value) => _values[stKey] = value?.ToString();
        }

        private sealed class Repository : IManagedLibraryRepository
        {
            public string Name => "System";

            public string RootFolder => Path.Combine(ComponentManager.Singleton.RootFolder, "Libraries");
        }
    }
}
