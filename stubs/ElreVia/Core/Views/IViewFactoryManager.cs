// Stand-in for the host platform: finds the view factories, e.g. the default editor of an object type.
using System;

namespace _3S.ElreVia.Core.Views
{
    public interface IViewFactoryManager
    {
        Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes);
    }
}
