// Stand-in for the host platform: the CRC-32 checksum of bytes (handed on to SharpZipLib's).
namespace _3S.ElreVia.Compression.Checksums
{
    public class Crc32
    {
        private readonly ICSharpCode.SharpZipLib.Checksum.Crc32 _crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

        public void Update(byte[] buffer) => _crc.Update(buffer);

        public long Value => _crc.Value;
    }
}
