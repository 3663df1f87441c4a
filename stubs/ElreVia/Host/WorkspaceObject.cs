// Stand-in for the host platform: the object of a project that keeps the project's options
// (OptionData: the project options as the option storage saves them). A new project gets it under
// its one guid (ObjectGuid), as the host's new projects do: it is part of the new project, which
// is unchanged (not dirty) and has nothing to undo.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.WorkspaceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{54B4083B-8D66-4AC1-A58F-B03A785A8BFE}")]
    public class WorkspaceObject : PlainObject, IWorkspaceObject
    {
        public static readonly Guid ObjectGuid = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        [DefaultSerialization("OptionData")]
        private byte[] _optionData;

        public byte[] OptionData
        {
            get => _optionData;
            set => _optionData = value;
        }

        /// <summary>Adds the workspace object to the new project, which stays unchanged.</summary>
        public static void AddTo(int nProjectHandle)
        {
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, ObjectGuid, new WorkspaceObject(), "__Workspace", -1);
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetUndoManager(nProjectHandle).Clear();
            _3S.ElreVia.Core.SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle).SetDirty(false);
        }
    }
}
