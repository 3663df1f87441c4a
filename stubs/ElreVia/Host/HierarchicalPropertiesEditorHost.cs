// Stand-in for the host platform: the page of a visualization's editor that holds its interface editor: it
// hands the editor the visualization's interface (FrameInterfaceConfiguration, read, or opened for a change;
// the stand-in's object manager gives the object itself either way) and the project's undo history.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class HierarchicalPropertiesEditorHost : IHierarchicalPropertiesEditorHost, IHierarchicalPropertiesProvider
    {
        public HierarchicalPropertiesEditorHost(IObject visualObject)
            : this(visualObject.MetaObject.ProjectHandle, visualObject.MetaObject.ObjectGuid)
        {
        }

        public HierarchicalPropertiesEditorHost(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public IUndoManager UndoManager => SystemInstances.ObjectMgr.GetUndoManager(ProjectHandle);

        /// <summary>Null when the object is gone or has no interface.</summary>
        public object GetHierarchicalProperties(bool bToModify)
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            if (!om.ExistsObject(ProjectHandle, ObjectGuid))
                return null;
            return (om.GetObjectToRead(ProjectHandle, ObjectGuid).Object as IVisualObject9)?.FrameInterfaceConfiguration;
        }
    }
}
