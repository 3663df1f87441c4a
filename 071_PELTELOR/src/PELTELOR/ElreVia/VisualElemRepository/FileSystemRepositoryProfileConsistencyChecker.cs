using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Checks a profile (or extension) of a source as its folder holds it: its file is there, and the
	/// elements installed for it come from installed libraries.
	/// </summary>
	internal class FileSystemRepositoryProfileConsistencyChecker
	{
		private readonly string _stRootFolder;

		private readonly string _stName;

		private readonly string _stFileExtension;

		public FileSystemRepositoryProfileConsistencyChecker(string stRootFolder, string stName, bool bProfile, bool bExtension)
		{
			_stRootFolder = stRootFolder;
			_stName = ArchiveCategoryUtils.Title(stName);
			_stFileExtension = bExtension ? Profiles.VisualizationExtension.ExtensionExtension : Profiles.VisualizationProfile.ProfileExtension;
		}

		/// <summary>Adds to the messages what is wrong in the folder; with <paramref name="bRemove"/> the elements of missing libraries are removed.</summary>
		public void CheckConsistency(string stFolder, List<string> messages, bool bRemove)
		{
			if (!File.Exists(Path.Combine(stFolder, _stName + _stFileExtension)))
				messages.Add(string.Format(Strings.ProfileNotFound_Pattern, _stName));
			string stElements = Path.Combine(stFolder, _stName + VisualElementRepository.ElementsFileExtension);
			if (!File.Exists(stElements))
				return;
			var elements = File.ReadAllLines(stElements).Where(l => l.Length > 0).Select(l => VisualElementIdentification.FromLine(l, null)).ToList();
			var missing = elements.Where(e => Utilities.FindLibraryByDisplayName(e.InstallationLibrary) == null).ToList();
			messages.AddRange(missing.Select(e => string.Format(bRemove ? Strings.ElementLibraryMissing_Pattern : Strings.ElementLibraryNotInstalled_Pattern, e.Name, e.InstallationLibrary)));
			if (bRemove && missing.Count > 0)
				File.WriteAllLines(stElements, elements.Except(missing).Select(e => e.ToLine()));
		}
	}
}
