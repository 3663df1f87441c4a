// Stand-in for the host platform: one project open in the engine; its objects are in the object manager.
using System;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Project : IProject6
    {
        internal Project(int handle, string name, string id)
        {
            Handle = handle;
            Name = name;
            Id = id;
        }

        public int Handle { get; }

        public string Name { get; }

        /// <summary>The path of the project file.</summary>
        public string Id { get; }

        public string Path => Id;

        private Guid _activeApplication;

        /// <summary>The application that build and login commands act on (set by the user); a change raises ActiveApplicationChanged.</summary>
        public Guid ActiveApplication
        {
            get => _activeApplication;
            set
            {
                if (_activeApplication == value)
                    return;
                _activeApplication = value;
                ActiveApplicationChanged?.Invoke(this);
            }
        }

        public event ProjectChangedEventHandler ActiveApplicationChanged;

        public event ProjectChangedEventHandler SelectionChanged;

        internal OpenProjects Owner { get; set; }

        public bool Dirty { get; private set; }

        public void SetDirty() => Dirty = true;

        public void SetDirty(bool bDirty) => Dirty = bDirty;

        /// <summary>The project was written to its file.</summary>
        public void Saved() => Dirty = false;

        public void Close() => Owner?.Close(this);

        private _3S.ElreVia.Core.Objects.ISVNode[] _selectedSVNodes = new _3S.ElreVia.Core.Objects.ISVNode[0];

        /// <summary>The nodes selected in the project's tree; setting them raises SelectionChanged.</summary>
        public _3S.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes
        {
            get => _selectedSVNodes;
            set
            {
                _selectedSVNodes = value ?? new _3S.ElreVia.Core.Objects.ISVNode[0];
                SelectionChanged?.Invoke(this);
            }
        }

        public bool Library => Id.EndsWith(".library", StringComparison.OrdinalIgnoreCase);

        /// <summary>The profile the object manager keeps for the project, and its name.</summary>
        public bool GetProfile(out _3S.ElreVia.Core.Components.Profile profile, out string stProfileName)
        {
            bool bFound = SystemInstances.ObjectMgr.GetProfile(Handle, out profile, out string _);
            stProfileName = profile?.Name;
            return bFound;
        }
    }
}
