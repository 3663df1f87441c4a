// Stand-in for the host platform: the archive writer: the object in the stand-in's archive form (ObjectArchive's XML).
using System.IO;
using System.Text;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{E25B7A09-3C4D-4F61-8B2E-9D0A6C1F7E35}")]
    public class ArchiveWriter : IArchiveWriter
    {
        private Stream _stream;

        private Encoding _encoding;

        public void Initialize(Stream stream, Encoding encoding)
        {
            _stream = stream;
            _encoding = encoding;
        }

        public void Save(IArchivable obj)
        {
            using (XmlWriter writer = XmlWriter.Create(_stream, new XmlWriterSettings { Encoding = _encoding, CloseOutput = false }))
                ObjectArchive.Write("Archive", obj).WriteTo(writer);
        }
    }
}
