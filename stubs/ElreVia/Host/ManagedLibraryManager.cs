// Stand-in for the host platform: the library repository: the libraries installed on this machine
// (kept in memory, shared by every instance as the host's repository on disk is), each with its
// project information. Install puts a library in, as the host's "Install library" does.
using System;
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectInfoObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}")]
    public class ManagedLibraryManager : IManagedLibraryManager
    {
        private static readonly Dictionary<string, IManagedLibrary> s_installed = new Dictionary<string, IManagedLibrary>(StringComparer.OrdinalIgnoreCase);

        public IManagedLibraryRepository[] GetAllRepositories() => new IManagedLibraryRepository[] { new Repository() };

        public IManagedLibrary FindLibrary(string stName)
        {
            lock (s_installed)
                return s_installed.TryGetValue(stName, out IManagedLibrary library) ? library : null;
        }

        /// <summary>Installs the library (replacing one of the same name) with its project information.</summary>
        public void Install(string stName, IDictionary<string, string> projectInfo)
        {
            lock (s_installed)
                s_installed[stName] = new Library(stName, new Dictionary<string, string>(projectInfo));
        }

        private sealed class Library : IManagedLibrary, IProjectInfoObject
        {
            private readonly Dictionary<string, string> _values;

            public Library(string stName, Dictionary<string, string> values)
            {
                Name = stName;
                _values = values;
            }

            public string Name { get; }

            public IProjectInfoObject ProjectInfo => this;

            public object GetValue(string stKey) => _values.TryGetValue(stKey, out string value) ? value : null;
        }

        private sealed class Repository : IManagedLibraryRepository
        {
            public string Name => "System";

            public string RootFolder => Path.Combine(ComponentManager.Singleton.RootFolder, "Libraries");
        }
    }
}
