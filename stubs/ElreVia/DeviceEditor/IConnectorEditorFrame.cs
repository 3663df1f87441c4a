// Stand-in for the host platform: the device editor's frame around its connector editors.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IConnectorEditorFrame
    {
        /// <summary>The connector of the edited device; writable opens the device for modification.</summary>
        IConnector GetConnector(int nConnectorId, bool bToModify);

        /// <summary>Raised when a parameter of the edited device changes.</summary>
        event ParameterChangedEventHandler ParameterChanged;

        /// <summary>The edited device; writable opens it for modification.</summary>
        IDeviceObject GetAssociatedDeviceObject(bool bToModify);

        /// <summary>The device editor's view, which edits the device.</summary>
        _3S.ElreVia.Core.Views.IEditorView Editor { get; }
    }
}
