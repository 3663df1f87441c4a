/*
 * Keeps, in each source folder, one tab-separated element file per profile, and writes, trims and
 * reads those files. UpdateEx scans libraries and rewrites a profile's file. UninstallElement,
 * UninstallHtml5Element, the Delete methods and CheckConsistency remove lines, folders or files;
 * FindInstalledElement and InstalledElements read the files back. Each write except
 * CheckConsistency's reports the source through Changed. Changed raises the source's Updated at
 * once, or, between BeginUpdate and EndUpdate, collects the source so it is announced once at the
 * outermost EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The visual element repository the host and the visualization parts ask for their elements
	/// (APEnvironment.VisualElementRepository). Its sources are kept in the options; each source
	/// folder holds one file a profile ("&lt;profile&gt;.elements"), a line an installed element:
	/// type, name, installation library and additional libraries.
	/// </summary>
	[TypeGuid("{0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31}")]
	[SystemInterface("PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository")]
	public class VisualElementRepository : IVisualElementRepository
	{
		internal const string ElementsFileExtension = ".elements";

		/// <summary>
		/// Each read loads the sources from the options anew; when none are stored, the collection
		/// is empty.
		/// </summary>
		public RepositorySourceCollection Sources => OptionsHelper.LoadRepositorySources() ?? new RepositorySourceCollection();

		public void UpdateEx(IRepositorySource source, string stProfileName, bool bAll, PercentageLongRunningCallback callback, bool bExtension, string stBaseProfileName, IManagedLibrary[] libsToRead)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (string.IsNullOrEmpty(stProfileName))
				throw new ArgumentNullException("stProfileName");

			// When libsToRead is null, every library the library manager returns is scanned.
			IManagedLibrary[] libs = LibraryCollector.CollectVisualElementLibraries(libsToRead ?? APEnvironment.ManagedLibraryMgr.GetAllLibraries(true), !bAll);
			var errors = new LibraryErrors();
			// Dependencies of all chosen libraries are gathered first, so a library error throws
			// before any file is touched.
			LibraryCollector.CollectDependantLibraries(libs, errors);
			errors.ThrowIfError();

			var lines = new List<string>();
			for (int i = 0; i < libs.Length; i++)
			{
				// Each library's dependencies, less the library itself, sorted by name: for
				// library A depending on C and B, the line's last field is "B;C".
				string[] stsAddLibs = LibraryCollector.CollectDependantLibraries(new[] { libs[i] })
					.Select(l => l.DisplayName).Where(n => n != libs[i].DisplayName).OrderBy(n => n).ToArray();
				foreach (var sign in Utilities.FindVisualElements(libs[i].DisplayName))
					lines.Add(new VisualElementIdentification(sign, libs[i].DisplayName, stsAddLibs).ToLine());
				// Progress by library: with 4 libraries the callback gets 25, 50, 75 and 100; with
				// none the loop never divides.
				callback?.Invoke((i + 1) * 100 / libs.Length);
			}
			Directory.CreateDirectory(source.RootFolder);
			// The profile's whole file is replaced, so elements of libraries not scanned this time
			// drop out.
			File.WriteAllLines(Path.Combine(source.RootFolder, stProfileName + ElementsFileExtension), lines);
			Changed(source);
		}

		/// <summary>Removes the element from what is installed in the source for the profile; one that is not installed there is refused.</summary>
		public void UninstallElement(IRepositorySource source, Profiles.IVisualizationProfile profile, IVisualElementIdentification element)
		{
			string stFile = Path.Combine(source.RootFolder, profile.Name + ElementsFileExtension);
			// Blank lines are skipped, since FromLine-style splitting would fail on them.
			List<string> lines = File.Exists(stFile) ? File.ReadAllLines(stFile).Where(l => l.Length > 0).ToList() : new List<string>();
			// Every line whose first field matches the type name, ignoring case, is removed; with
			// no match it throws before writing, leaving the file as it was.
			if (lines.RemoveAll(l => string.Equals(l.Split('\t')[0], element.TypeName, StringComparison.OrdinalIgnoreCase)) == 0)
				throw new ArgumentException(string.Format(Strings.ElementNotInstalled_Pattern, element.Name, profile.Name, source.Name));
			File.WriteAllLines(stFile, lines);
			Changed(source);
		}

		/// <summary>Removes the HTML5 control (its folder) from the source.</summary>
		public void UninstallHtml5Element(IRepositorySource source, IVisualElementIdentification element)
		{
			// A control's folder is named by its type name below the source's Html5Controls
			// folder.
			string stFolder = Path.Combine(source.RootFolder, Html5ControlsFolder, element.TypeName);
			if (!Directory.Exists(stFolder))
				throw new ArgumentException(string.Format(Strings.ElementNotInstalled_Pattern, element.Name, Html5ControlsFolder, source.Name));
			Directory.Delete(stFolder, true);
			Changed(source);
		}

		/// <summary>Removes the profile from the source: its file and the elements installed for it.</summary>
		public void DeleteProfile(IRepositorySource source, string stProfileName) => Delete(source, stProfileName, Profiles.VisualizationProfile.ProfileExtension);

		/// <summary>Removes the extension from the source: its file and the elements installed for it.</summary>
		public void DeleteExtension(IRepositorySource source, string stExtensionName) => Delete(source, stExtensionName, Profiles.VisualizationExtension.ExtensionExtension);

		private void Delete(IRepositorySource source, string stName, string stFileExtension)
		{
			// File.Delete raises no error for a file absent from an existing folder, so a profile
			// with no element file can still be deleted.
			File.Delete(Path.Combine(source.RootFolder, stName + stFileExtension));
			File.Delete(Path.Combine(source.RootFolder, stName + ElementsFileExtension));
			Changed(source);
		}

		/// <summary>Changes until EndUpdate are announced together at its end.</summary>
		public void BeginUpdate() => _nUpdates++;

		public void EndUpdate(PercentageLongRunningCallback callback)
		{
			// Nested batches: after two BeginUpdate calls, the first EndUpdate only lowers the
			// count to 1 and returns. An EndUpdate with no open batch announces at once.
			if (_nUpdates > 0 && --_nUpdates > 0)
				return;
			// The list is copied and emptied before any event is raised, so the next batch starts
			// empty even if a handler throws.
			RepositorySource[] changed = _changedSources.ToArray();
			_changedSources.Clear();
			foreach (RepositorySource source in changed)
				source.RaiseUpdated();
			callback?.Invoke(100);
		}

		/// <summary>The folder of a source that holds its HTML5 controls, one folder each.</summary>
		internal const string Html5ControlsFolder = "Html5Controls";

		/// <summary>
		/// How many BeginUpdate calls are still open.
		/// </summary>
		private int _nUpdates;

		/// <summary>
		/// Sources changed during a batch, each once, in the order of their first change.
		/// </summary>
		private readonly List<RepositorySource> _changedSources = new List<RepositorySource>();

		private void Changed(IRepositorySource source)
		{
			// Only RepositorySource instances can raise Updated; any other source is not
			// announced.
			if (!(source is RepositorySource changed))
				return;
			// Outside a batch the event is raised at once; inside one, Contains keeps a source
			// from being queued twice.
			if (_nUpdates == 0)
				changed.RaiseUpdated();
			else if (!_changedSources.Contains(changed))
				_changedSources.Add(changed);
		}

		public IVisualElementIdentification FindInstalledElement(string stTypeName)
		{
			// Sources are searched in their stored order. Within a source, the element files, read
			// in path order, come before the HTML5 controls, and the first match by type name,
			// ignoring case, wins.
			foreach (IRepositorySource source in Sources)
			{
				VisualElementIdentification found = Elements(source).SelectMany(f => f.Value)
					.FirstOrDefault(e => string.Equals(e.TypeName, stTypeName, StringComparison.OrdinalIgnoreCase));
				if (found != null)
					return found;
				IVisualElementIdentification control = Html5VisualElementIdentification.InstalledIn(source)
					.FirstOrDefault(e => string.Equals(e.TypeName, stTypeName, StringComparison.OrdinalIgnoreCase));
				if (control != null)
					return control;
			}
			return null;
		}

		public bool CheckConsistency(string stRootFolder, string stName, out string[] stsMessages)
		{
			// A source not in the options is built from the arguments. A configured one whose name
			// and folder match exactly replaces it, the last match winning.
			IRepositorySource source = new RepositorySource(stName, stRootFolder, false);
			foreach (IRepositorySource known in Sources)
			{
				if (known.Name == stName && known.RootFolder == stRootFolder)
					source = known;
			}
			var messages = new List<string>();
			foreach (var file in Elements(source))
			{
				// An element counts as missing when no library with its installation library's
				// display name is found.
				var missing = file.Value.Where(e => Utilities.FindLibraryByDisplayName(e.InstallationLibrary) == null).ToList();
				if (missing.Count == 0)
					continue;
				messages.AddRange(missing.Select(e => string.Format(Strings.ElementLibraryMissing_Pattern, e.Name, e.InstallationLibrary)));
				// Only files with missing elements are rewritten, keeping their other lines.
				File.WriteAllLines(file.Key, file.Value.Except(missing).Select(e => e.ToLine()));
			}
			// On success the messages are null, not an empty array.
			stsMessages = messages.Count == 0 ? null : messages.ToArray();
			return messages.Count == 0;
		}

		/// <summary>The elements installed in the source for the profile (or extension) of the name.</summary>
		internal static IVisualElementIdentification[] InstalledElements(IRepositorySource source, string stProfileName)
		{
			// The all-locations singleton stands for every configured source: their elements are
			// concatenated, and duplicates across sources are kept.
			if (source == AllRepositoryLocations.Singleton)
			{
				var all = new List<IVisualElementIdentification>();
				foreach (IRepositorySource each in APEnvironment.VisualElementRepository.Sources)
					all.AddRange(InstalledElements(each, stProfileName));
				return all.ToArray();
			}
			string stFile = Path.Combine(source.RootFolder, stProfileName + ElementsFileExtension);
			if (!File.Exists(stFile))
				return new IVisualElementIdentification[0];
			// Each line must hold four tab-separated fields, as ToLine writes them.
			return File.ReadAllLines(stFile).Where(l => l.Length > 0).Select(l => (IVisualElementIdentification)VisualElementIdentification.FromLine(l, source)).ToArray();
		}

		/// <summary>The elements of each profile file of the source, by file.</summary>
		private static Dictionary<string, List<VisualElementIdentification>> Elements(IRepositorySource source)
		{
			var elements = new Dictionary<string, List<VisualElementIdentification>>();
			// A missing folder gives no files, so searches move on and CheckConsistency reports
			// success.
			if (!Directory.Exists(source.RootFolder))
				return elements;
			// Keyed by full path, which CheckConsistency uses to rewrite the file.
			foreach (string stFile in Directory.GetFiles(source.RootFolder, "*" + ElementsFileExtension).OrderBy(f => f))
				elements[stFile] = File.ReadAllLines(stFile).Where(l => l.Length > 0).Select(l => VisualElementIdentification.FromLine(l, source)).ToList();
			return elements;
		}
	}
}
