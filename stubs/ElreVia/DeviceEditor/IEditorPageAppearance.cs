// Stand-in for the host platform: a device editor page that names itself.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPageAppearance
    {
        string PageIdentifier { get; }
    }
}
