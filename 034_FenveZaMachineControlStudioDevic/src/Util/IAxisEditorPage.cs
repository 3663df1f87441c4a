using System;
using _3S.ElreVia.DeviceEditor;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util
{
    /// <summary>
    /// Represents a page in the device editor.
    /// </summary>
    public interface IAxisEditorPage : IEditorPage, IEditorPageAppearance, IDisposable
    {
        /// <summary>
        /// Handles the disposal event of the page.
        /// </summary>
        event EventHandler Disposed;

        /// <summary>
        /// This operation is called after this page has been added to the editor.
        /// </summary>
        /// <param name="editor"> The editor the page was added to.</param>
        void Register(IConnectorEditor editor);

        /// <summary>
        /// This operation is called when the page contents should be re-loaded from the connector.
        /// </summary>
        void Reload();

        /// <summary>
        /// This operation is called when the page contents should be saved to the connector.
        /// </summary>
        /// <param name="bCommit"> If true, the data has to be saved in the connector, if false the data only
        /// needs to be saved in memory.</param>
        void Save(bool bCommit);

        /// <summary>
        /// This operation is called before the page is removed from the editor.
        /// </summary>
        /// <param name="editor"> The editor the page will be removed from.</param>
        void Unregister(IConnectorEditor editor);
    }
}
