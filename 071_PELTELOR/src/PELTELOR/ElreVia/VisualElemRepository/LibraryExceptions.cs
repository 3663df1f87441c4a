using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>A library that an element library needs is not installed.</summary>
	public class LibraryNotInstalledException : Exception
	{
		public LibraryNotInstalledException(string stLibrary)
			: base(string.Format(Strings.LibraryNotInstalled_Pattern, stLibrary))
		{
		}
	}

	/// <summary>Several libraries that element libraries need are not installed (given as a list).</summary>
	public class LibrariesNotInstalledException : Exception
	{
		public LibrariesNotInstalledException(string stLibraries)
			: base(string.Format(Strings.LibrariesNotInstalled_Pattern, stLibraries))
		{
		}
	}

	/// <summary>Placeholders of element libraries that do not resolve (one, or a list).</summary>
	public class LibraryPlaceholdersNotResolvedException : Exception
	{
		public LibraryPlaceholdersNotResolvedException(string stPlaceholders)
			: base(string.Format(Strings.LibraryPlaceholdersNotResolved_Pattern, stPlaceholders))
		{
		}
	}

	/// <summary>The main library of an installation (whose elements its placeholder definitions refer to) is not installed.</summary>
	public class MainLibraryNotInstalledException : Exception
	{
		public MainLibraryNotInstalledException(string stLibrary)
			: base(string.Format(Strings.MainLibraryNotInstalled_Pattern, stLibrary))
		{
		}
	}

	/// <summary>The main library of an installation defines no placeholders.</summary>
	public class MainLibraryNoPlaceholderReplacementsException : Exception
	{
		public MainLibraryNoPlaceholderReplacementsException(string stLibrary)
			: base(string.Format(Strings.MainLibraryNoPlaceholderReplacements_Pattern, stLibrary))
		{
		}
	}

	/// <summary>Placeholders that an installation defines resolve to no installed library.</summary>
	public class MainLibraryNotSetException : Exception
	{
		public MainLibraryNotSetException(string stPlaceholders)
			: base(string.Format(Strings.MainLibraryNotSet_Pattern, stPlaceholders))
		{
		}
	}
}
