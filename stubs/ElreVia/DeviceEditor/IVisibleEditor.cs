// Stand-in for the host platform: a device editor page that the editor may hide.
namespace _3S.ElreVia.DeviceEditor
{
    public interface IVisibleEditor
    {
        bool IsHidden { get; set; }
    }
}
