// Stand-in for the host platform: walks the IO tree (the connectors of the devices, each below the
// connector it is plugged into); each move is false where there is nothing to move to.
namespace _3S.ElreVia.DeviceObject
{
    public interface IIoModuleIterator
    {
        IIoModuleReference Current { get; }

        bool MoveToFirstChild();

        bool MoveToNextSibling();

        bool MoveToParent();
    }
}
