// Stand-in for the host platform: a library manager: the names of the libraries it references
// ("#Name": a placeholder, resolved to the installed library of that name, or to the library it is
// redirected to), stored with the project.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A}")]
    public class LibManObject : PlainObject, ILibManObject7, IPlaceholderRedirection
    {
        [DefaultSerialization("Libraries")]
        private List<string> _libraries = new List<string>();

        [DefaultSerialization("Redirections")]
        private Dictionary<string, string> _redirections = new Dictionary<string, string>();

        public int Count => _libraries.Count;

        public IPlaceholderRedirection PlaceholderRedirection => this;

        /// <summary>The placeholder resolves to the library ("Title, Version (Company)") from now on.</summary>
        public void SetRedirectedPlaceholderResolution(string stPlaceholder, string stLibrary) => _redirections[stPlaceholder] = stLibrary;

        public ILibManItem this[int nIndex] => new LibItem(_libraries[nIndex]);

        public void AddLibrary(string stName)
        {
            if (!_libraries.Contains(stName))
                _libraries.Add(stName);
        }

        /// <summary>Each library referenced; a placeholder ("#Name") resolves to the installed library of its name.</summary>
        public ILibManItem[] GetAllLibraries(bool bRecursive)
        {
            var items = new List<ILibManItem>();
            foreach (string stName in _libraries)
                items.Add(stName.StartsWith("#") ? new PlaceholderItem(stName, _redirections.TryGetValue(stName.Substring(1), out string stTo) ? stTo : stName.Substring(1)) : new LibItem(stName));
            return items.ToArray();
        }

        public void Remove(ILibManItem item) => _libraries.Remove(item.Name);

        public System.Collections.IEnumerator GetEnumerator() => GetAllLibraries(false).GetEnumerator();

        public override object Clone()
        {
            var clone = (LibManObject)base.Clone();
            clone._libraries = new List<string>(_libraries);
            clone._redirections = new Dictionary<string, string>(_redirections);
            return clone;
        }

        private sealed class PlaceholderItem : IPlaceholderLibManItem
        {
            private readonly string _stResolution;

            public PlaceholderItem(string stName, string stResolution)
            {
                Name = stName;
                _stResolution = stResolution;
            }

            public string Name { get; }

            public IManagedLibrary EffectiveResolution => new ManagedLibraryManager().FindLibrary(_stResolution);
        }

        private sealed class LibItem : ILibManItem5
        {
            public LibItem(string stName)
            {
                Name = stName;
            }

            public string Name { get; }

            // A library the user added; the stand-in's libraries depend on none.
            public bool SystemLibrary => false;

            public ILibManItem[] GetDependencies() => new ILibManItem[0];
        }
    }
}
