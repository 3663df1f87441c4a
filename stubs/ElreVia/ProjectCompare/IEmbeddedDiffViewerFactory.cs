// Stand-in for the host platform: creates the diff viewer for the object types it accepts.
using System;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IEmbeddedDiffViewerFactory
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);
    }
}
