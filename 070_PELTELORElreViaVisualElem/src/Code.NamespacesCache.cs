/*
 * Builds a case-insensitive table that maps each library display name to the dotted namespace
 * paths through which that library is reachable in the primary project. GetNamespacesTable first
 * gathers the library-manager objects that sit at top level or directly under the given
 * application. It then walks each manager's library tree and records, for every library node that
 * has a managed library, the chain of namespaces from the tree root down to that node. Within one
 * manager, a library seen more than once keeps its shortest path. The results from all managers
 * are then merged by display name, with duplicate paths dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{

#region class NamespacesCache
	/// <summary>
	/// Imported assistant code to support obtaining the namespaces for POUs.
	/// </summary>
	class NamespacesCache
	{
		
		/// <summary>
		/// Returns a sequence of valid namespaces for the node of the given library manager.
		/// </summary>
		/// <param name="application">The guid of the current application.</param>
		internal static Dictionary<string, IList<string>> GetNamespacesTable(Guid application)
		{
			// Without a primary project there is no handle to scan, so the call fails at once with
			// InvalidOperationException.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				throw new System.InvalidOperationException("FillNamespaceTable only allowed when there is a primary project");
			
			// Each key pairs one manager with one library display name and is matched by the
			// supplied comparer, so a library gets at most one namespace per manager.
			Dictionary<LibManAndNode, string> dictTempResult = new Dictionary<LibManAndNode, string>(new LibManAndNodeEqualityComparer());
			
			foreach (ILibManObject6 lmo in GetLibraryManagers(primaryProject.Handle, application))
			{
				AddLibrariesRecursive(lmo, GetLibraryHierarchy(lmo), dictTempResult);
			}

			return SortByDisplayName(dictTempResult);
		}

		/// <summary>
		/// Groups entries by display name alone, so the same library found through different
		/// managers ends up in one list; no ordering is applied.
		/// </summary>
		private static Dictionary<string, IList<string>> SortByDisplayName(Dictionary<LibManAndNode, string> dictLibManNodeNamespace)
		{
			// OrdinalIgnoreCase puts names that differ only in letter case under a single key.
			Dictionary<string, IList<string>> sortedName = new Dictionary<string, IList<string>>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<LibManAndNode, string> kvp in dictLibManNodeNamespace)
			{
				// The first path seen starts the list, and later paths are appended only if not
				// already present, so each list keeps first-seen order without duplicates.
				if (!sortedName.ContainsKey(kvp.Key.DisplayName))
				{
					sortedName[kvp.Key.DisplayName] = new List<string>(new string[]{kvp.Value});
				}
				else if (!sortedName[kvp.Key.DisplayName].Contains(kvp.Value))
				{
					sortedName[kvp.Key.DisplayName].Add(kvp.Value);
				}
			}
			return sortedName;
		}
		
		private static IEnumerable<ILibManNode> GetLibraryHierarchy(ILibManObject6 lmo)
		{
			Debug.Assert(lmo != null, "lmo != null");
			// The compact hierarchy is preferred when the manager implements ILibManObject9;
			// otherwise the full hierarchy is walked.
			ILibManObject9 lmo9 = lmo as ILibManObject9;
			if (lmo9 != null)
			{
				return lmo9.GetLibraryHierarchyCompact();
			}
			else
			{
				return lmo.GetLibraryHierarchy();
			}
		}

        private static void AddLibrariesRecursive(ILibManObject6 lmo, IEnumerable<ILibManNode> libs, Dictionary<LibManAndNode, string> result)
		{
			Debug.Assert(lmo != null, "lmo != null");
			Debug.Assert(libs != null, "lib != null");
			Debug.Assert(result != null, "result != null");
			
			// All nodes of the current level are recorded first, and the second loop below then
			// descends into each node's children.
			foreach (ILibManNode lib in libs)
			{
				if (lib.RecursionNode == null)		// exclude indirect dependencies
				{
					// A node without a managed library adds no entry, but its children are still
					// visited by the second loop.
					if (lib.ManagedLibrary != null)
					{
						LibManAndNode tempLibManAndNode = new LibManAndNode(lmo, lib.ManagedLibrary.DisplayName);
						string namespaceFromNode = GetNamespaceFromNode(lmo, lib);
						if (result.ContainsKey(tempLibManAndNode))
						{
							DPath dpathOld = new DPath(namespaceFromNode, '.');
							DPath dpathNew = new DPath(result[tempLibManAndNode], '.');
							// The shorter path wins: if "A.B.C" (3 components) is stored and "A.B"
							// (2) is found, "A.B" replaces it. On a tie, the stored path stays.
							if (dpathOld.NumComponents < dpathNew.NumComponents)
							{
								result[tempLibManAndNode] = namespaceFromNode;
							}
						}
						else
						{
							result.Add(tempLibManAndNode, namespaceFromNode);
						}
					}
				}
			}
			
			foreach (ILibManNode lib in libs)
			{
				AddLibrariesRecursive(lmo, lib.ChildNodes, result);
			}
		}
		
		/// <summary>
		/// Climbs from the node to the root, looks up each node's item in the manager and collects
		/// its namespace, then reverses the list. For example, a root "A", a child "B" and the node
		/// "C" collect C, B, A, which are joined as "A.B.C".
		/// </summary>
		private static string GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
		{
			Debug.Assert(lmo != null, "lmo != null");
			Debug.Assert(lib != null, "");
			
			List<string> nsList = new List<string>();
			while (lib != null)
			{
				ILibManItem lmi = lmo.Find(lib.Id);
				Debug.Assert(lmi != null, "lmi != null");
				nsList.Add(lmi.Namespace);
				lib = lib.ParentNode;
			}
			nsList.Reverse();
			return string.Join(".", nsList.ToArray());
		}
		
		/// <summary>
		/// Scans every object in the project, keeps those whose type is a library manager and whose
		/// parent is either empty or the given application, and opens each one for reading.
		/// </summary>
		private static IEnumerable<ILibManObject6> GetLibraryManagers(int projectHandle, Guid application)
		{
			Debug.Assert(projectHandle >= 0, "projectHandle >= 0");
			
			List<ILibManObject6> libList = new List<ILibManObject6>();
			Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
			foreach (Guid guidObject in objectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
				Debug.Assert(mos != null, "mos != null");
				if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
				{
					if (mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == application)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
						Debug.Assert(mo != null, "mo != null");
						ILibManObject6 lmo = mo.Object as ILibManObject6;
						// A manager that lacks ILibManObject6 aborts the whole scan with
						// InvalidOperationException instead of being skipped.
						if (lmo == null)
						{
							throw new System.InvalidOperationException("Interface ILibManObject6 not implemented. Please use older compilerversion");
						}
						libList.Add(lmo);
					}
				}
			}
			return libList;
		}
	}
#endregion
	
#region class LibManAndNode
	/// <summary>
	/// Key type pairing a library manager with a library display name, used to keep one namespace
	/// per library per manager.
	/// </summary>
	class LibManAndNode
	{
		private ILibManObject _lmo;
		private string _stDisplayName;
		
		internal LibManAndNode(ILibManObject lmo, string stDisplayName)
		{
			this._lmo = lmo;
			this._stDisplayName = stDisplayName;
		}
		
		internal ILibManObject LibMan
		{
			get
			{
				return this._lmo;
			}
		}
		
		internal string DisplayName
		{
			get
			{
				return _stDisplayName;
			}
		}
		
		/// <summary>
		/// XORs the hash of the manager's meta object with the hash of the display name, so both
		/// must be non-null when the key is hashed.
		/// </summary>
		public override int GetHashCode()
		{
			return this._lmo.MetaObject.GetHashCode() ^ this._stDisplayName.GetHashCode();
		}
	}
#endregion

}
