// Stand-in for the host platform: creates editor views for the object types it accepts.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Views
{
    public interface IEditorViewFactory
    {
        IEditorView Create();

        bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes);

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }
    }
}
