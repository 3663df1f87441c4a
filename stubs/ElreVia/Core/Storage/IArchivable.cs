// Stand-in for the host platform: an object that the host's archive can write and read back.
namespace _3S.ElreVia.Core.Storage
{
    public interface IArchivable
    {
    }
}
