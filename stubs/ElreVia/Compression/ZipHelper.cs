// Stand-in for the host platform: packs files into a zip archive.
using System.IO;
using System.IO.Compression;

namespace _3S.ElreVia.Compression
{
    public static class ZipHelper
    {
        /// <summary>Packs files[i] as archiveNames[i]; a level below 5 packs fastest, else smallest.</summary>
        public static void Pack(string zipFile, string[] files, string[] archiveNames, int level)
        {
            CompressionLevel compression = level < 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            using (var stream = new FileStream(zipFile, FileMode.Create))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i] == null || !File.Exists(files[i]))
                        continue;
                    ZipArchiveEntry entry = archive.CreateEntry(archiveNames[i], compression);
                    using (Stream target = entry.Open())
                    using (Stream source = File.OpenRead(files[i]))
                        source.CopyTo(target);
                }
            }
        }
    }
}
