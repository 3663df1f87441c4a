// Stand-in for the host platform: an editor page of the newer kind (the host shows it as any page).
namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPage3 : IEditorPage
    {
    }
}
