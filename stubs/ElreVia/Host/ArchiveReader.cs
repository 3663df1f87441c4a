// Stand-in for the host platform: the archive reader: an object from the stand-in's archive form (ObjectArchive's XML).
using System.IO;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{1B8F4E26-7D03-4A9C-A5E1-2C6D9B3F0A78}")]
    public class ArchiveReader : IArchiveReader
    {
        private Stream _stream;

        public void Initialize(Stream stream) => _stream = stream;

        /// <summary>The next object; null at the end of the stream.</summary>
        public IArchivable Load() => _stream.CanSeek && _stream.Position >= _stream.Length ? null : (IArchivable)ObjectArchive.Read(XElement.Load(_stream));
    }
}
