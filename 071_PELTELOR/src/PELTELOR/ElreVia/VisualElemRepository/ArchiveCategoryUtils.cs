using System;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>Helpers of the project archive category: repository folders as zip archives, sources by name.</summary>
	internal static class ArchiveCategoryUtils
	{
		/// <summary>The source of the name (in any case); null when there is none.</summary>
		internal static IRepositorySource GetSourceByName(string stName)
		{
			foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
			{
				if (string.Equals(source.Name, stName, StringComparison.OrdinalIgnoreCase))
					return source;
			}
			return null;
		}

		/// <summary>The folder with its files and subfolders as a zip archive.</summary>
		internal static byte[] CreateZippedFolderStructure(string stFolder)
		{
			using (var memory = new MemoryStream())
			{
				using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
				{
					foreach (string stFile in Directory.GetFiles(stFolder, "*", SearchOption.AllDirectories))
						archive.CreateEntryFromFile(stFile, stFile.Substring(stFolder.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace(Path.DirectorySeparatorChar, '/'));
				}
				return memory.ToArray();
			}
		}

		/// <summary>Writes the files of the zip archive in the stream into the folder, replacing those of the same name.</summary>
		internal static void ExtractZippedFolderStructure(string stFolder, Stream stream)
		{
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string stTarget = Path.Combine(stFolder, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
					Directory.CreateDirectory(Path.GetDirectoryName(stTarget));
					if (entry.Name.Length > 0)
						entry.ExtractToFile(stTarget, true);
				}
			}
		}
	}
}
