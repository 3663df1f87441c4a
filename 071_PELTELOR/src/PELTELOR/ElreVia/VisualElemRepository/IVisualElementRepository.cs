namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>Reports how far an update of the repository is, in percent of the whole.</summary>
	public delegate void PercentageLongRunningCallback(int iPercentFinished);

	/// <summary>
	/// The visual element repository: its sources (folders on disk, in order) and the elements
	/// installed into them from the installed element libraries.
	/// </summary>
	public interface IVisualElementRepository
	{
		/// <summary>The repository's sources, in the order they are searched.</summary>
		RepositorySourceCollection Sources { get; }

		/// <summary>
		/// Installs into the source the elements of the element libraries (the newest version of
		/// each, or all versions with <paramref name="bAll"/>), for the profile (or extension) of
		/// the name; an earlier installation of that profile in the source is replaced.
		/// </summary>
		void UpdateEx(IRepositorySource source, string stProfileName, bool bAll, PercentageLongRunningCallback callback, bool bExtension, string stBaseProfileName, _3S.ElreVia.LibManObject.IManagedLibrary[] libsToRead);

		/// <summary>The installed element of the type, from the first source that holds it; null when none does.</summary>
		IVisualElementIdentification FindInstalledElement(string stTypeName);

		/// <summary>
		/// Removes from the source in the folder the elements whose library is no longer
		/// installed; false, and what was removed, when there were any.
		/// </summary>
		bool CheckConsistency(string stRootFolder, string stName, out string[] stsMessages);

		/// <summary>Removes the element from what is installed in the source for the profile.</summary>
		void UninstallElement(IRepositorySource source, Profiles.IVisualizationProfile profile, IVisualElementIdentification element);

		/// <summary>Removes the profile, and what is installed for it, from the source.</summary>
		void DeleteProfile(IRepositorySource source, string stProfileName);

		/// <summary>Removes the extension, and what is installed for it, from the source.</summary>
		void DeleteExtension(IRepositorySource source, string stExtensionName);

		/// <summary>Removes the HTML5 control from the source.</summary>
		void UninstallHtml5Element(IRepositorySource source, IVisualElementIdentification element);

		/// <summary>Starts changes that are announced together at EndUpdate.</summary>
		void BeginUpdate();

		/// <summary>Ends the changes begun with BeginUpdate and announces them.</summary>
		void EndUpdate(PercentageLongRunningCallback callback);
	}
}
