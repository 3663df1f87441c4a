// Stand-in for the host platform: one project open in the engine; its objects are in the object manager.
using System;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Project : IProject5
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

        /// <summary>The application that build and login commands act on (set by the user).</summary>
        public Guid ActiveApplication { get; set; }

        internal OpenProjects Owner { get; set; }

        public bool Dirty { get; private set; }

        public void SetDirty() => Dirty = true;

        /// <summary>The project was written to its file.</summary>
        public void Saved() => Dirty = false;

        public void Close() => Owner?.Close(this);

        public _3S.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes { get; set; } = new _3S.ElreVia.Core.Objects.ISVNode[0];

        public bool Library => Id.EndsWith(".library", StringComparison.OrdinalIgnoreCase);

        /// <summary>The profile the object manager keeps for the project.</summary>
        public bool GetProfile(out _3S.ElreVia.Core.Components.Profile profile, out string stError) => SystemInstances.ObjectMgr.GetProfile(Handle, out profile, out stError);
    }
}
