// Stand-in for the host platform: the libraries of applications and projects: those that the
// library managers (LibManObject) below the application, or anywhere in the project, reference. A
// reference "Title, Version (Company)" names an installed library; any other (a placeholder) none.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    public class LibraryInformation : IGetLibInformation2
    {
        private static readonly Regex s_displayName = new Regex(@"^\s*(.+?)\s*,\s*(\d+(?:\.\d+){1,3})\s*\((.+)\)\s*$");

        public ILibManItem[] GetProjectLibs(int nProjectHandle, Guid applicationGuid) =>
            new ObjectManagerUtilities().GetAllObjects(nProjectHandle, typeof(ILibManObject), applicationGuid).Cast<ILibManObject>().SelectMany(Items).ToArray();

        public ILibManItem[] GetProjectLibs(int nProjectHandle) =>
            SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle).Select(g => SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, g).Object)
                .OfType<ILibManObject>().SelectMany(Items).ToArray();

        public IManagedLibrary GetManagedLib(ILibManItem item)
        {
            Match match = s_displayName.Match(item.Name ?? string.Empty);
            return match.Success ? new ManagedLibrary(match.Groups[1].Value, new Version(match.Groups[2].Value), match.Groups[3].Value) : null;
        }

        private static ILibManItem[] Items(ILibManObject libraries) => Enumerable.Range(0, libraries.Count).Select(i => libraries[i]).ToArray();

        private sealed class ManagedLibrary : IManagedLibrary
        {
            public ManagedLibrary(string stTitle, Version version, string stCompany)
            {
                Title = stTitle;
                Version = version;
                Company = stCompany;
            }

            public string Title { get; }

            public string Company { get; }

            public Version Version { get; }

            public string DisplayName => $"{Title}, {Version} ({Company})";

            /// <summary>The project information of the library installed under the title; null when none is.</summary>
            public ProjectInfoObject.IProjectInfoObject ProjectInfo => new ManagedLibraryManager().FindLibrary(Title)?.ProjectInfo;

            public string[] Dependencies => new ManagedLibraryManager().FindLibrary(Title)?.Dependencies ?? new string[0];
        }
    }
}
