// Stand-in for the host platform: a device editor page that reloads itself when shown.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPageAppearance3 : IEditorPageAppearance2
    {
        void Reload();
    }
}
