// Stand-in for the host platform: the files of an installed device description, by their key.
namespace _3S.ElreVia.DeviceObject
{
    public interface IRepositoryFileReferenceCollection
    {
        /// <summary>The file of the key; null when the description has none.</summary>
        IRepositoryFileReference this[string stKey] { get; }
    }
}
