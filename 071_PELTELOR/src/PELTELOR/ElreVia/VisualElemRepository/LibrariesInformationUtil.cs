using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using _3S.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>What a project says about itself as a library.</summary>
	internal static class LibrariesInformationUtil
	{
		/// <summary>The project's information object; null when the project has none.</summary>
		internal static IProjectInfoObject GetProjectInfoObjectIfAvailable(int nProjectHandle)
		{
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				if (typeof(IProjectInfoObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ObjectType))
					return (IProjectInfoObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
			}
			return null;
		}

		/// <summary>The libraries (display names) that the installed library depends on, its placeholders resolved.</summary>
		internal static string[] GetDependantLibrariesFromLoadedLib(string stLibDisplayName)
		{
			string[] dependencies = Utilities.FindLibraryByDisplayName(stLibDisplayName)?.Dependencies ?? new string[0];
			return dependencies.Select(LibraryCollector.LibraryDisplayNameFromDependency).Where(d => !string.IsNullOrEmpty(d)).ToArray();
		}

		/// <summary>
		/// The placeholders that the installed library's dependencies name ("#Name#{resolver}"), each
		/// defined as what it resolves to now; null when the library is not installed or names none.
		/// </summary>
		internal static LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(string stMainLibDisplayName)
		{
			string[] dependencies = Utilities.FindLibraryByDisplayName(stMainLibDisplayName)?.Dependencies ?? new string[0];
			var definitions = new LibraryPlaceholderDefinitions(stMainLibDisplayName);
			foreach (string stDependency in dependencies.Where(d => d.StartsWith("#")))
			{
				string stResolution = LibraryCollector.LibraryDisplayNameFromDependency(stDependency);
				if (!string.IsNullOrEmpty(stResolution))
					definitions._Definitions[stDependency.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)[0]] = stResolution;
			}
			return definitions._Definitions.Count > 0 ? definitions : null;
		}
	}
}
