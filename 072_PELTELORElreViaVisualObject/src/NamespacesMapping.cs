using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The namespaces that the visual manager's registrations name, each once, by index.</summary>
	internal interface INamespacesMappingTable
	{
		/// <summary>Takes the namespace into the table (once); its index.</summary>
		int Add(string stNamespace);

		/// <summary>The namespaces by index.</summary>
		string[] Namespaces { get; }
	}

	/// <summary>
	/// The namespaces table of the compilers from 3.5.10.10 on: the application's own (empty) namespace first, then each
	/// namespace in the order taken in.
	/// </summary>
	internal class NamespacesMappingTable : INamespacesMappingTable
	{
		private readonly List<string> _namespaces = new List<string> { string.Empty };

		internal NamespacesMappingTable(NamespacesSearcher searcher)
		{
			Searcher = searcher;
		}

		/// <summary>The searcher that finds the namespace of a library's project.</summary>
		internal NamespacesSearcher Searcher { get; }

		public int Add(string stNamespace)
		{
			stNamespace = stNamespace ?? string.Empty;
			int index = _namespaces.FindIndex(n => string.Equals(n, stNamespace, StringComparison.OrdinalIgnoreCase));
			if (index >= 0)
				return index;
			_namespaces.Add(stNamespace);
			return _namespaces.Count - 1;
		}

		public string[] Namespaces => _namespaces.ToArray();
	}

	/// <summary>The table for a target that takes the namespaces compactly (what differs in its form is written in no file: the same table).</summary>
	internal class CompactNamespaceMappingTable : NamespacesMappingTable
	{
		internal CompactNamespaceMappingTable(NamespacesSearcher searcher) : base(searcher)
		{
		}
	}

	/// <summary>The table of the visualization profiles from 3.5.8 on with older compilers (the same table).</summary>
	internal class NamespacesMappingTableOld : NamespacesMappingTable
	{
		internal NamespacesMappingTableOld(NamespacesSearcher searcher) : base(searcher)
		{
		}
	}

	/// <summary>Finds the namespace under which an application's library managers reference the library that a project is.</summary>
	internal class NamespacesSearcher
	{
		/// <summary>
		/// The namespace of the library project (its handle) in the library managers right below the object (the
		/// application); empty where none references it.
		/// </summary>
		internal string GetNamespaceFromProject(int nProjectHandle, Guid gdParent, int nLibraryProjectHandle) =>
			NamespaceSearchOptimizer.Find(Tuple.Create(nProjectHandle, gdParent, nLibraryProjectHandle), () => SearchNamespace(nProjectHandle, gdParent, nLibraryProjectHandle));

		private string SearchNamespace(int nProjectHandle, Guid gdParent, int nLibraryProjectHandle)
		{
			string stPath = APEnvironment.Engine.Projects.GetProjectByHandle(nLibraryProjectHandle)?.Path;
			if (stPath == null)
				return string.Empty;
			foreach (var libMan in APEnvironment.ObjectManagerUtilities.GetAllObjects(nProjectHandle, typeof(ILibManObject), gdParent).OfType<ILibManObject>())
			{
				ILibManItem item = libMan.GetAllLibraries(false).FirstOrDefault(i => string.Equals(i.FileReference?.GetAbsolutePath(false), stPath, StringComparison.OrdinalIgnoreCase));
				if (item != null)
					return item.Namespace ?? string.Empty;
			}
			return string.Empty;
		}
	}

	/// <summary>The namespace of each project as an application sees it: empty for the primary project, else its library's.</summary>
	internal class ProjectHandleToNamespaceMapping
	{
		internal static ProjectHandleToNamespaceMapping Singleton { get; } = new ProjectHandleToNamespaceMapping();

		internal NamespacesSearcher CachedSearcher { get; } = new NamespacesSearcher();

		internal string GetProjectNamespace(int nProjectToLookFor, Guid gdSearchingApp)
		{
			int nPrimary = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (nProjectToLookFor == nPrimary)
				return string.Empty;
			return CachedSearcher.GetNamespaceFromProject(nPrimary, gdSearchingApp, nProjectToLookFor);
		}
	}
}
