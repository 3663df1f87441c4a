// Stand-in for the host platform: opens a library manager in its editor (LibManControl).
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.LibManEditor
{
    [TypeGuid("{4F0B7E29-3C86-4A1D-B5E2-D8A61C93F07B}")]
    public class LibManEditorFactory : IEditorViewFactory
    {
        public IEditorView Create() => new LibManControl();

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes) => typeof(ILibManObject).IsAssignableFrom(objectItfType);

        public string Name => "Library Manager";

        public string Description => "Shows the libraries of a library manager.";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;
    }
}
