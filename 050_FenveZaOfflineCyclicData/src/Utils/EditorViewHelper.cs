/*
 * Opens editor views for an object identified by a handle and an object GUID, through the engine
 * frame of the shared system instances. The stub fetched from the object manager supplies the
 * object type and embedded types that choose the default editor factory, unless the caller passes
 * a factory GUID. Both open methods count a non-modal view as success, and a modal one only when
 * its form closed with OK.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using System;
using System.Windows.Forms;

namespace FenveZa.OfflineCyclicData.Utils
{
    internal class EditorViewHelper
    {
        internal static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
        {
            Type objectType = mos.ObjectType;
            Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;
            return SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, embeddedObjectTypes);
        }

        internal static bool OpenEditorView(int handle, Guid objectguid)
        {
            IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectguid);
            Guid default_editor_guid = GetDefaultEditorViewFactory(metaObject);

            IModalEditorView view = SystemInstances.Engine.Frame.OpenEditorView(metaObject, default_editor_guid, (string)null) as IModalEditorView;

            return view == null || view.Form.DialogResult == DialogResult.OK;
        }

        internal static bool OpenEditorView(int handle, Guid objectguid, Guid factoryGuid)
        {
            IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectguid);

            // This overload casts the frame to IFrame14 so it can open the view with a factory
            // chosen by the caller.
            IModalEditorView view = (SystemInstances.Engine.Frame as IFrame14).OpenEditorView(metaObject, factoryGuid, (string)null) as IModalEditorView;

            return view == null || view.Form.DialogResult == DialogResult.OK;
        }
    }
}
