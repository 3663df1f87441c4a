// Stand-in for the host platform: reads an archivable object back from a stream in the host's archive form.
using System.IO;
using _3S.ElreVia.Core.Storage;

namespace _3S.ElreVia.Core.Objects
{
    public interface IArchiveReader
    {
        void Initialize(Stream stream);

        IArchivable Load();
    }
}
