// Stand-in for the host platform: changes the list of editor factories the host offers for an object type.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Views
{
    public interface ICustomizedEditorViewFactorySelector
    {
        void EditEditorViewFactoryList(IList<Guid> editorViewFactoryGuids, Type objectType, Type[] embeddedObjectTypes);
    }
}
