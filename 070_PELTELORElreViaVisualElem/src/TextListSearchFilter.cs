/*
 * Carries the four inclusion flags for a text list search. The constructor takes them in the order
 * global, libraries, hidden, not downloaded, which differs from the long GetAllTextLists overload.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	internal struct TextListSearchFilter
	{
		internal TextListSearchFilter(bool xIncludeGlobal, bool xIncludeLibraries, bool xIncludeHidden, bool xIncludeNotDownloaded)
		{
			IncludeGlobal = xIncludeGlobal;
			IncludeLibraries = xIncludeLibraries;
			IncludeHidden = xIncludeHidden;
			IncludeNotDownloaded = xIncludeNotDownloaded;
		}

		internal bool IncludeGlobal { get; set; }

		internal bool IncludeLibraries { get; set; }

		internal bool IncludeHidden { get; set; }

		internal bool IncludeNotDownloaded { get; set; }
	}
}
