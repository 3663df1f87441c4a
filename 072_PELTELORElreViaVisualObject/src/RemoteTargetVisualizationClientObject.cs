using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A client below the visual manager that shows the visualizations on a display of another device, written from
    /// its callers: like a target visualization it needs the visualization on the controller.
    /// </summary>
    [TypeGuid("{4FBFCCFA-AEA0-4636-B456-BF24F9F55E45}")]
    [StorageVersion("3.5.11.0")]
    public class RemoteTargetVisualizationClientObject : GenericObject2, IVisualizationClientObject
    {
        public IMetaObject MetaObject { get; set; }

        public bool RequiresDownloadedVisualization => true;

        public Guid Namespace => Guid.Empty;

        public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

        public bool CanRename => true;

        public string GetPositionText(long nPosition) => MetaObject?.Name ?? string.Empty;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        public bool AcceptsParentObject(IObject parentObject) => parentObject is IVisualManagerObject;

        public bool AcceptsChildObject(Type childObjectType) => false;

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) =>
            AcceptsParentObject(parentObject) ? 0 : -1;
    }
}
