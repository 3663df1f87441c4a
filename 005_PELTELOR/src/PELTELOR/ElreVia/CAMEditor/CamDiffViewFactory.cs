/*
 * Lets the project-compare framework open a CAM diff. It claims object types that implement
 * ICAMObject and have no embedded object types, and it builds a generic diff viewer fed by a
 * CamDiffContentProvider for the two project and object pairs.
 */
using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CAMEditor
{
    /**
     * <summary>A factory for creating CAM diff views.
     * A CAM diff view is of type <see cref="IDiffGenericViewer"/>.
     * </summary>
     */
    [_3S.ElreVia.Core.Components.TypeGuid("{7ba692c9-f141-4bb1-b3c5-e32d0bb1537d}")] // do not change!
    public class CamDiffViewFactory : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory implementation

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Requires a non-null type. A null embedded type array and an empty one both count as
            // none.
            return objectType is null == false
                && typeof(ICAMObject).IsAssignableFrom(objectType)
                && (embeddedObjectTypes is null || embeddedObjectTypes.Length == 0);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel
        ) {

            var viewer = APEnvironment.CreateGenericDiffView();
            var content = new CamDiffContentProvider(
                nLeftProjectHandle, leftObjectGuid,
                nRightProjectHandle, rightObjectGuid
            );

            // The ignore flags and labels go to the viewer unchanged; the content provider uses
            // none of them.
            viewer.Initialize(content, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return viewer;
        }

        #endregion IEmbeddedDiffViewerFactory implementation

    }

}
