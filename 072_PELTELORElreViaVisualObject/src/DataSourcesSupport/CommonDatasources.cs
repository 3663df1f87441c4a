using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualElem;
using System.Diagnostics;
using _3S.ElreVia.VisualObject;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	static class CommonDatasources
	{
		/// <summary>
		/// Ermittelt den Meta-Objekt-Stub für den Visualisierungsnamen "stObjectName"
		/// </summary>
		/// <param name="stObjectName">Visualisierungsname</param>
		/// <param name="nSearchingProjectHandle">Projekt-Handle Anwendung der übergeben wird bzw. PPPV</param>
		/// <param name="gdVisuSearchApplication">Guid der Anwendung der übergeben wird bzw. PPPV</param>
		/// <param name="visualObjectSearchAlgorithms2">Visu-Suchalgorithmen</param>
		/// <param name="iProjHandle">Projekt-Handle Anwendung in der die Visuform gefunden wurde</param>
		/// <param name="gdObj">Guid Anwendung in der die Visuform gefunden wurde</param>
		/// <returns>Meta Objekt Stub</returns>
		public static IMetaObjectStub FindMetaObjectStubInAllProjectsByFullname(String stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, out int iProjHandle, out Guid gdObj)
		{
			// The out values start as the search inputs, so they keep those values when the search
			// is skipped or fails.
			iProjHandle = nSearchingProjectHandle;
			gdObj = gdVisuSearchApplication;
			IMetaObjectStub moResult = null;

			// A negative project handle or missing search algorithms skips the lookup and returns
			// null.
			if (nSearchingProjectHandle >= 0 && visualObjectSearchAlgorithms2 != null &&
				visualObjectSearchAlgorithms2.FindVisualization(stObjectName, nSearchingProjectHandle, gdVisuSearchApplication, out iProjHandle, out gdObj))
			{
				moResult = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, gdObj);
			}
			return moResult;
		}

		/// <summary>
		/// Flattens the element list, so elements nested in groups are visited as well.
		/// </summary>
		static IEnumerable<IVisualElem> GetVisuElemsFlat(IVisualElemList elems)
		{
			Debug.Assert(elems != null, "elems != null");

			var flatList = new FlatVisualElementWrapper();
			flatList.Initialize(elems);
			return flatList;
		}

		static IEnumerable<IVisualElem> GetVisuElems(IVisualObject vo)
		{
			Debug.Assert(vo != null, "vo != null");

			return GetVisuElemsFlat(vo.VisualElemList);
		}

		/// <summary>
		/// Rekursiv alle Unter-Visualisierungen suchen und jeweils entsprechende lokale Variablen zur Visualisierung anlegen
		/// </summary>
		/// <param name="parent">Elternknoten in der visuellen Aufrufhierarchie</param>
		/// <param name="frameVisus">Namen der untergeordneten Visualisierungen</param>
		/// <param name="mosVisus">MetaObjectStubs der Visualisierungen</param>
		/// <param name="nSearchingProjectHandle">Projekthandle der Application (oder PPPV)</param>
		/// <param name="gdVisuSearchApplication">Konntainer-ID der Application (oder Guid.Empty für PPPV)</param>
		/// <param name="visualObjectSearchAlgorithms2">Plugin zum Ermitteln des Pfades zur Visu</param>
		public static void CreateFrameVisus(IVisualCallTreeNode parent, String[] frameVisus, IMetaObjectStub[] mosVisus,
			int nSearchingProjectHandle, Guid gdVisuSearchApplication, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)

		{
			// Case-insensitive, so names differing only in case still count as duplicates within
			// this frame level.
			var nameLookUpList = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			foreach (var frameVisu in frameVisus)
			{
				Guid g = Guid.Empty;
				int projectHandle = -1;

				// The project handle found here, not the searching one, is passed on when
				// recursing into nested frames.
				var mos = FindMetaObjectStubInAllProjectsByFullname(frameVisu, nSearchingProjectHandle, gdVisuSearchApplication,
					visualObjectSearchAlgorithms2, out projectHandle, out g);

				if (mos != null)
				{
					var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
					if (mo != null)
					{
						IVisualObject vo = (IVisualObject)mo.Object;

						string instanceName = mo.Name;
						int dupNameHelper = 1;
						// avoid duplicate instance names
						while (nameLookUpList.Contains(instanceName))
						{
							instanceName = mo.Name + "_" + (dupNameHelper++).ToString();
						}

						nameLookUpList.Add(instanceName); // remember for next round

						var node = new VisuVisualCallTreeNode(instanceName);
						parent.AddNode(node);

						foreach (var elem in GetVisuElems(vo))
						{
							if (!elem.IsFrame) 
								continue;

							var fi = elem.FrameInformation;
							var frameNode = CreateFrameCalltreeNode(node, elem);
							var frames = fi.ContainedVisualizations;

							// Recursion depth follows frame nesting; nothing here stops a
							// visualization that contains itself through frames.
							CreateFrameVisus(frameNode, frames, mosVisus, projectHandle, gdVisuSearchApplication, visualObjectSearchAlgorithms2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ermittelt aus einer Liste von Meta-Objekt-Stubs den, zu dem Visu Namen passenden Stub.
		/// Falls dieser nicht gefunden wird, wird null zurückgegeben.
		/// </summary>
		/// <param name="visu">Name der Visu</param>
		/// <param name="mosVisus">Liste mit Meta-Objekt-Stubs</param>
		/// <returns>Den passenden Meta-Objekt-Stub oder null.</returns>
		public static IMetaObjectStub FindMos(String visu, IMetaObjectStub[] mosVisus)
		{
			// The first stub matching case-insensitively wins; returns null when the array is
			// empty or nothing matches.
			foreach (var mosVisu in mosVisus)
			{
				if (String.Compare(mosVisu.Name, visu, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return mosVisu;
				}
			}

			return null;
		}

		/// <summary>
		/// Helper um Abwärtskompatibilität für Visu Suche sicherzustellen
		/// </summary>
		public static String GetVisualizationPath(IMetaObject metaObject, int nProjectHandleApp, Guid gdApp, IVisualObjectSearchAlgorithms algorithms)
		{
			if (metaObject == null)
				throw  new ArgumentNullException("metaObject");
			if (algorithms == null)
				throw  new ArgumentNullException("algorithms");

			// Uses the context-aware path lookup when the algorithms support
			// IVisualObjectSearchAlgorithms2, otherwise the older lookup without application
			// context.
			var newAlgorithms = algorithms as IVisualObjectSearchAlgorithms2;
			return newAlgorithms != null ? newAlgorithms.GetVisualizationPathWithContext(metaObject.ProjectHandle, metaObject.ObjectGuid, nProjectHandleApp, gdApp) 
				: algorithms.GetVisualizationPath(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		/// <summary>
		/// Erstellt eine Frame Visualisierungsliste
		/// </summary>
		/// <param name="projectHandleDataSource">Projekthandle Projekt mit Datenquelle</param>
		/// <param name="objectGuidDataSources">Guid Datenquelle</param>
		/// <param name="visualObjectSearchAlgorithms2">Such Algorithmus für Visualisierungsnamen</param>
		public static IVisualCallTreeNode[] CreateFrameTable(int projectHandleDataSource, Guid objectGuidDataSources, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
		{
			var mosAll = APEnvironment.ObjectMgr.GetAllObjects(projectHandleDataSource);

			var gdAppDataSource = Utilities.GetApplicationGuid(projectHandleDataSource, objectGuidDataSources);

			var ways = new List<IVisualCallTreeNode>();

			var visuList = new List<IMetaObjectStub>();
			// Suche nach den Visualisierungen und dem Visualisierungsmanager
			foreach (var objectGuid in mosAll)
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleDataSource, objectGuid);

				if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
				{
					visuList.Add(mos);
				}

				if (typeof(IVisualManagerObject2).IsAssignableFrom(mos.ObjectType))
				{
					var vmo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandleDataSource, mos.ObjectGuid).Object as IVisualManagerObject2;
					if (vmo != null)
					{
						var displayVariant = new VisualizationInformationService().GetCurrentDisplayVariants(vmo.MetaObject.ProjectHandle, gdAppDataSource);
						// Any HTML5 shell display variant on a visualization manager ends the
						// search at once and returns the roots built so far, which at this point
						// is none.
						if ((displayVariant & EDisplayVariant.EDV_ShellHTML5) != EDisplayVariant.NoDisplay)
							return ways.ToArray();
					}
				}
			}

			//hier die Visualisierungsliste erstellen
			foreach (var mos in visuList)
			{
				try
				{
					var gdAppVisu = Utilities.GetApplicationGuid(mos.ProjectHandle, mos.ObjectGuid);
					// Only visualizations belonging to the same, non-empty application as the data
					// source become root nodes.
					if (gdAppVisu != Guid.Empty && gdAppVisu == gdAppDataSource)
					{
						var mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
						if (mo != null)
						{
							//Die einzelnen Visualisierungsnamen ermitteln
							var visuName = GetVisualizationPath(mo, projectHandleDataSource, gdAppDataSource, visualObjectSearchAlgorithms2);
							IVisualObject vo = (IVisualObject)mo.Object;

							var rootVisualCallTreeNode = new VisuVisualCallTreeNode(visuName);
							ways.Add(rootVisualCallTreeNode);

							foreach (var elem in GetVisuElems(vo))
							{
								if (!elem.IsFrame)
									continue;

								var fi = elem.FrameInformation;

								var frameNode = CreateFrameCalltreeNode(rootVisualCallTreeNode, elem);
								var frames = fi.ContainedVisualizations;

								// Every root shares the same stub list, and nested frames are
								// searched from the root visualization's project.
								CreateFrameVisus(frameNode, frames, visuList.ToArray(), vo.MetaObject.ProjectHandle, gdAppDataSource, visualObjectSearchAlgorithms2);
							}
						}
					}
				}
				catch { }
			}
			return ways.ToArray();
		}

		static IVisualCallTreeNode CreateFrameCalltreeNode(IVisualCallTreeNode nodeParent, IVisualElem elem)
		{
			Debug.Assert(nodeParent != null, "nodeParent != null");
			Debug.Assert(elem.IsFrame, "elem.IsFrame");

			var list = new List<IVisualizationNode>();
			ExtractVisualizationNodes(elem, list);

			// The frame node is named after the element instance and holds the visualization nodes
			// from its description tree.
			var node = new FrameVisualCallTreeNode(elem.InstanceName, list);
			nodeParent.AddNode(node);
			return node;
		}

		static void ExtractVisualizationNodes(IVisualElem elem, List<IVisualizationNode> replacementList)
		{
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(replacementList != null, "replacementList != null");

			foreach (var type in elem.DescriptionTree.TypeNodes)
			{
				ExtractVisualizationNodesRecursive(type, replacementList);
			}
			// The element receives an idle update after its type nodes have been collected.
			elem.Update(VisualUpdateFlags.IdleUpdate);
		}

		/// <summary>
		/// Depth-first walk; a parent is added before its children.
		/// </summary>
		static void ExtractVisualizationNodesRecursive(ITypeNode current, List<IVisualizationNode> replacementList)
		{
			var node = current as IVisualizationNode;

			if (node != null)
			{
				replacementList.Add(node);
			}

			foreach (ITypeNode child in current)
			{
				ExtractVisualizationNodesRecursive(child, replacementList);
			}
		}

	}
}
