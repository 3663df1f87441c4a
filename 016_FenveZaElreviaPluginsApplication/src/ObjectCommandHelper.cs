/*
 * Opens an object's editor: EditObject finds the object's stub by project handle and GUID, gets
 * the default editor view factory for its main and embedded types, then opens that view. The
 * add-object command calls it when the dialog reports a new object as not completely initialized.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    abstract class ObjectCommandHelper
    {
        public static void EditObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Guid defaultEditorViewFactory = GetDefaultEditorViewFactory(stub);
            SystemInstances.Engine.Frame.OpenEditorView(stub, defaultEditorViewFactory, null);
        }

        private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
        {
            Type mainObjectType = mos.ObjectType;
            Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;
            return SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mainObjectType, embeddedObjectTypes);
        }

    }
}
