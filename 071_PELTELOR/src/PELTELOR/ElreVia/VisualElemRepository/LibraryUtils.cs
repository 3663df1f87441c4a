using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The repository's work on a project's library managers.</summary>
	internal static class LibraryUtils
	{
		/// <summary>The host's library manager object.</summary>
		private static readonly Guid LibManObjectType = new Guid("{9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A}");

		/// <summary>The library manager at the top of the project (the POU pool's), added when the project has none.</summary>
		internal static void AssurePoolLibraryManager(int nProjectHandle, out Guid poolLibManGuid)
		{
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
				{
					poolLibManGuid = objectGuid;
					return;
				}
			}
			poolLibManGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(),
				ComponentManager.Singleton.CreateInstance<IObject>(LibManObjectType), "Library Manager", -1);
		}

		/// <summary>
		/// References the profile's library through a placeholder of its title ("#Title"); with
		/// <paramref name="bResolveToProfileVersion"/> the placeholder resolves to the version the
		/// profile names. Gives the placeholder's id (its index in the library manager).
		/// </summary>
		internal static void AddLibraryAsPlaceholder(ILibManObject libManager, VisualizationLibrary libInfo, bool bResolveToProfileVersion, out long addedPlaceholderId)
		{
			string stPlaceholder = "#" + libInfo.Title;
			libManager.AddLibrary(stPlaceholder);
			if (bResolveToProfileVersion && libManager is ILibManObject7 redirecting)
				redirecting.PlaceholderRedirection.SetRedirectedPlaceholderResolution(libInfo.Title, libInfo.DisplayName);
			addedPlaceholderId = Array.FindIndex(libManager.GetAllLibraries(false), l => l.Name == stPlaceholder);
		}
	}
}
