// Stand-in for the host platform: a file of an installed device description.
using System.IO;

namespace _3S.ElreVia.DeviceObject
{
    public interface IRepositoryFileReference
    {
        Stream OpenFileStream();
    }
}
