// Stand-in for the host platform: a library manager: the names of the libraries it references
// ("#Name": a placeholder, resolved to the installed library of that name, or to the library it is
// redirected to), stored with the project. A library depends on the libraries it was installed with.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A}")]
    public class LibManObject : PlainObject, ILibManObject7, ILibManObject2, IPlaceholderRedirection
    {
        [DefaultSerialization("Libraries")]
        private List<string> _libraries = new List<string>();

        [DefaultSerialization("Redirections")]
        private Dictionary<string, string> _redirections = new Dictionary<string, string>();

        public int Count => _libraries.Count;

        public IPlaceholderRedirection PlaceholderRedirection => this;

        /// <summary>The placeholder resolves to the library ("Title, Version (Company)") from now on.</summary>
        public void SetRedirectedPlaceholderResolution(string stPlaceholder, string stLibrary) => _redirections[stPlaceholder] = stLibrary;

        public ILibManItem this[int nIndex] => new LibItem(_libraries[nIndex], this);

        public void AddLibrary(string stName)
        {
            if (!_libraries.Contains(stName))
                _libraries.Add(stName);
        }

        public ILibManItem CreateManagedLibManItem(string stDisplayName, int nIndex) => new LibItem(stDisplayName, this);

        public void Add(ILibManItem item) => AddLibrary(item.Name);

        /// <summary>Each library referenced; a placeholder ("#Name") resolves to the installed library of its name.</summary>
        public ILibManItem[] GetAllLibraries(bool bRecursive)
        {
            var items = new List<ILibManItem>();
            foreach (string stName in _libraries)
                items.Add(LibraryItem(stName));
            return items.ToArray();
        }

        private ILibManItem LibraryItem(string stName) =>
            stName.StartsWith("#") ? new PlaceholderItem(stName, _redirections.TryGetValue(stName.Substring(1), out string stTo) ? stTo : stName.Substring(1), this) : (ILibManItem)new LibItem(stName, this);

        public void Remove(ILibManItem item) => _libraries.Remove(item.Name);

        public System.Collections.IEnumerator GetEnumerator() => GetAllLibraries(false).GetEnumerator();

        public override object Clone()
        {
            var clone = (LibManObject)base.Clone();
            clone._libraries = new List<string>(_libraries);
            clone._redirections = new Dictionary<string, string>(_redirections);
            return clone;
        }

        private sealed class PlaceholderItem : IPlaceholderLibManItem, IPlaceholderLibManItem4
        {
            private readonly string _stResolution;

            private readonly LibManObject _manager;

            public PlaceholderItem(string stName, string stResolution, LibManObject manager)
            {
                Name = stName;
                _stResolution = stResolution;
                _manager = manager;
            }

            public string Name { get; }

            public string PlaceholderName => Name.Substring(1);

            /// <summary>A placeholder is referenced under its own name.</summary>
            public string Namespace => PlaceholderName;

            public IManagedLibrary EffectiveResolution => new ManagedLibraryManager().FindLibrary(_stResolution);

            /// <summary>The installed library the placeholder resolves to; null when it resolves to nothing.</summary>
            ILibManItem IPlaceholderLibManItem4.EffectiveResolution => EffectiveResolution is IManagedLibrary library ? new LibItem(library.DisplayName, _manager) : null;

            /// <summary>The file of the library the placeholder resolves to (its display name, as the open library project's id).</summary>
            public IFileReference FileReference => new LibraryFile(EffectiveResolution?.DisplayName ?? _stResolution);
        }

        private sealed class LibItem : ILibManItem5
        {
            private readonly LibManObject _manager;

            public LibItem(string stName, LibManObject manager)
            {
                Name = stName;
                _manager = manager;
            }

            public string Name { get; }

            // A library the user added.
            public bool SystemLibrary => false;

            /// <summary>A library is referenced under its title ("Title, Version (Company)").</summary>
            public string Namespace => Name.Split(',')[0].Trim();

            /// <summary>The libraries the installed library references, its placeholders resolved in this library manager.</summary>
            public ILibManItem[] GetDependencies() =>
                (new ManagedLibraryManager().FindLibrary(Name)?.Dependencies ?? new string[0]).Select(_manager.LibraryItem).ToArray();

            /// <summary>The library's file: the stand-in opens a library project under the library's name as its path.</summary>
            public IFileReference FileReference => new LibraryFile(Name);
        }

        private sealed class LibraryFile : IFileReference
        {
            private readonly string _stPath;

            public LibraryFile(string stPath) => _stPath = stPath;

            public string GetAbsolutePath(bool bResolvePlaceholders) => _stPath;

            public string RelativePath => _stPath;

            /// <summary>The stand-in's library is a library project opened by its name: no file data.</summary>
            public byte[] GetPhysicalData() => null;

            public bool Embedded => false;
        }
    }
}
