using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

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

		/// <summary>The folder a profile's files are restored into: a source's folder holds them, named after the profile.</summary>
		internal static string ProfileFolder(string stRootFolder, string stName) => stRootFolder;

		/// <summary>The folder an extension's files are restored into: a source's folder holds them, named after the extension.</summary>
		internal static string ExtensionFolder(string stRootFolder, string stName) => stRootFolder;

		/// <summary>The profile of the name as the source has it installed; null when the source has none.</summary>
		internal static IRepositoryProfile FindProfileByName(RepositorySource src, string stName) =>
			VisualProfileManager.Singleton.ProfilesOf(src).FirstOrDefault(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase))?.RepositoryProfileInternal;

		/// <summary>The extension of the name as the source has it installed; null when the source has none.</summary>
		internal static IRepositoryProfile FindExtensionByName(RepositorySource src, string stName)
		{
			string stFile = Path.Combine(src.RootFolder, Title(stName) + VisualizationExtension.ExtensionExtension);
			return File.Exists(stFile) ? new VisualizationExtension(stFile, src).RepositoryProfileInternal : null;
		}

		/// <summary>A source's folder holds an extension under its title; an archive item names it "Title(Company, Version)".</summary>
		internal static string Title(string stName) => stName.Split('(')[0].Trim();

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
