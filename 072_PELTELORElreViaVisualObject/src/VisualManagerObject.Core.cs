using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The visual manager of an application: the object below the application that holds the settings of its
    /// visualizations and the clients (target, web, remote displays) that show them. Its type guid, stored fields and
    /// object members are written from their callers; the code it generates is in VisualManagerObject.cs and .2.cs.
    /// </summary>
    [TypeGuid("{99E55895-1E71-4555-96F6-717B2DD661AA}")]
    [StorageVersion("3.3.0.0")]
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject, IVisualManagerObject2
    {
        [DefaultSerialization("ViewSettings")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private VisualManagerViewSettings _viewSettings = new VisualManagerViewSettings();

        private IMetaObject _metaObject;

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        public IVisualManagerViewSettings ViewSettings => _viewSettings;

        public Guid Namespace => Guid.Empty;

        public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

        public bool CanRename => true;

        public string GetPositionText(long nPosition) => _metaObject?.Name ?? string.Empty;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => null;

        /// <summary>An application holds the visual manager of its visualizations.</summary>
        public bool AcceptsParentObject(IObject parentObject) => parentObject is IApplicationObject;

        /// <summary>Below the manager are the clients that show the visualizations.</summary>
        public bool AcceptsChildObject(Type childObjectType) =>
            childObjectType != null && typeof(IVisualizationClientObject).IsAssignableFrom(childObjectType);

        public void HandleRenamed()
        {
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
                return -1;
            for (int i = 0; childObjects != null && i < childObjects.Length; i++)
            {
                if (childObjects[i] == null || !AcceptsChildObject(childObjects[i].GetType()))
                    return i + 1;
            }
            return 0;
        }
    }
}
