// Stand-in for the host platform: reads the connector of a module, or opens its device for
// modification (writable); Save hands the device back to the object manager.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IIoModuleEditorHelper : IDisposable
    {
        IConnector GetConnector(bool bToModify);

        void Save(bool bCommit, IEditor editor);
    }
}
