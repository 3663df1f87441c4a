// Stand-in for the host platform: the device editor's editor of the communication pages: one of its
// base device editors, as those that look for the communication editor among them expect; it hands
// its pages and Reload to the device's communication editor.
using _3S.ElreVia.DeviceEditor;

namespace _3S.ElreVia.Host
{
    public class CommunicationDeviceEditor : IBaseDeviceEditor, ICommunicationEditor
    {
        private readonly ICommunicationEditor _editor;

        public CommunicationDeviceEditor(ICommunicationEditor editor)
        {
            _editor = editor;
        }

        public IEditorPage[] Pages => _editor.Pages;

        public IDeviceEditorFrame DeviceEditorFrame
        {
            get => _editor.DeviceEditorFrame;
            set => _editor.DeviceEditorFrame = value;
        }

        public void Reload() => _editor.Reload();

        /// <summary>The communication pages write the device as their user changes it.</summary>
        public void Save(bool bCommit)
        {
        }

        public HideParameterDelegate GetParameterFilter() => null;
    }
}
