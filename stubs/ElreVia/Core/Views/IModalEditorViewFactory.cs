// Stand-in for the host platform: creates the modal editor views for the object types it accepts.
using System;
using System.Drawing;

namespace _3S.ElreVia.Core.Views
{
    public interface IModalEditorViewFactory
    {
        IModalEditorView Create();

        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }
    }
}
