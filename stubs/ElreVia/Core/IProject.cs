// Stand-in for the host platform: one open project; the handle is the key of its objects in the
// object manager.
using System;

namespace _3S.ElreVia.Core
{
    public interface IProject
    {
        int Handle { get; }

        string Name { get; }

        /// <summary>The path of the project file.</summary>
        string Id { get; }

        /// <summary>The path of the project file.</summary>
        string Path { get; }

        Guid ActiveApplication { get; set; }

        /// <summary>The project has changes that are not saved.</summary>
        bool Dirty { get; }

        void SetDirty();

        /// <summary>Marks the project as changed or (false) as unchanged.</summary>
        void SetDirty(bool bDirty);

        /// <summary>The selection in the project's tree changed.</summary>
        event ProjectChangedEventHandler SelectionChanged;

        event ProjectChangedEventHandler ActiveApplicationChanged;

        /// <summary>The storage profile of the project (the plug-in versions it asks for) and its name.</summary>
        bool GetProfile(out _3S.ElreVia.Core.Components.Profile profile, out string stProfileName);

        /// <summary>Closes the project (unsaved changes are lost).</summary>
        void Close();

        /// <summary>The nodes selected in the device tree.</summary>
        _3S.ElreVia.Core.Objects.ISVNode[] SelectedSVNodes { get; }

        /// <summary>The project is a library (its file a ".library").</summary>
        bool Library { get; }
    }
}
