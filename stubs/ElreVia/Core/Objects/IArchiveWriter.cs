// Stand-in for the host platform: writes an archivable object into a stream in the host's archive form.
using System.IO;
using System.Text;
using _3S.ElreVia.Core.Storage;

namespace _3S.ElreVia.Core.Objects
{
    public interface IArchiveWriter
    {
        void Initialize(Stream stream, Encoding encoding);

        void Save(IArchivable obj);
    }
}
