using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Helpers of the element model for the objects of a project.
	/// </summary>
	internal static class Utilities
	{
		/// <summary>
		/// The application the object lies in (the object itself where it is one); Guid.Empty for an
		/// object outside any application.
		/// </summary>
		internal static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
		{
			Guid gd = gdObject;
			while (gd != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (mos == null)
					break;
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return gd;
				gd = mos.ParentObjectGuid;
			}
			return Guid.Empty;
		}

		/// <summary>The version of the library VisuElemBase that the active visualization profile names; 0.0 where it names none.</summary>
		internal static Version GetCurrentVisuElemBaseVersion()
		{
			return GetActiveProfileLibraryVersion("VisuElemBase");
		}

		/// <summary>The version of the library VisuElems that the active visualization profile names; 0.0 where it names none.</summary>
		internal static Version GetCurrentVisuElemsVersion()
		{
			return GetActiveProfileLibraryVersion("VisuElems");
		}

		private static Version GetActiveProfileLibraryVersion(string stTitle)
		{
			var profile = APEnvironment.VisualProfileMgr.ActiveProfile as PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfile;
			if (profile != null)
			{
				foreach (PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationLibrary lib in profile.ProfileInfo.Libraries.Libraries)
				{
					if (string.Equals(lib.Title, stTitle, StringComparison.OrdinalIgnoreCase))
						return lib.Version;
				}
			}
			return new Version(0, 0);
		}

		/// <summary>
		/// Applies one rename of the refactoring at the node's offset of the text (a full match: the node's shadowed
		/// texts; a partial one: the rename's old and new names), where the text there is the old one (case ignored).
		/// </summary>
		internal static string Replace(string stText, _3S.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, out bool bChanged)
		{
			bChanged = false;
			if (stText == null)
				return null;
			string stOld = string.Empty;
			string stNew = string.Empty;
			if (node.MatchType == _3S.ElreVia.LanguageModelUtilities.CrossReferenceMatchType.Full && node is _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode2 node2)
			{
				stOld = node2.ShadowedOldText;
				stNew = node2.ShadowedNewText;
			}
			else if (node.MatchType == _3S.ElreVia.LanguageModelUtilities.CrossReferenceMatchType.Partial)
			{
				stOld = renameOperation.OldName;
				stNew = renameOperation.NewName;
			}
			if (stOld.Length == 0 || stText.Length < node.PositionOffset + stOld.Length
				|| !string.Equals(stText.Substring(node.PositionOffset, stOld.Length), stOld, StringComparison.OrdinalIgnoreCase))
				return stText;
			bChanged = true;
			return stText.Substring(0, node.PositionOffset) + stNew + stText.Substring(node.PositionOffset + stOld.Length);
		}

		/// <summary>
		/// The names of the primary project's visualizations usable as dialogs: those used as numpad or keypad, or all the
		/// others (by the usage their property gives; one without it counts as a plain visualization).
		/// </summary>
		internal static string[] GetAllDialogs(DialogSearchType type)
		{
			var names = new List<string>();
			foreach (IMetaObjectStub visu in GetAllVisualizationStubs())
			{
				bool bPad = (visu.GetProperty(VisualPropertyGuid) as _3S.ElreVia.VisualObject.IVisualProperty)?.UsageType == _3S.ElreVia.VisualObject.VisualUsageType.Numpad;
				if (bPad == (type == DialogSearchType.OnlyNumpadsKeypads))
					names.Add(visu.Name);
			}
			return names.ToArray();
		}

		/// <summary>A referenced visualization's name renamed by the refactoring (where the node finds the old name).</summary>
		internal static string RenameReferencedVisualization(string stName, _3S.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, _3S.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, out bool bChanged)
		{
			return Replace(stName, renameOperation, node, out bChanged);
		}

		/// <summary>The guid of the property (IVisualProperty) a visualization's meta object carries.</summary>
		internal static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

		/// <summary>The visualizations of the primary project.</summary>
		internal static IMetaObjectStub[] GetAllVisualizationStubs()
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			var found = new List<IMetaObjectStub>();
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (typeof(_3S.ElreVia.VisualObject.IVisualObject).IsAssignableFrom(mos.ObjectType))
					found.Add(mos);
			}
			return found.ToArray();
		}

		/// <summary>
		/// The name the application refers to the visualization by: its name where it lies in the application's project,
		/// else its project's name, a dot and its name.
		/// </summary>
		internal static string GetFullVisuname(IMetaObjectStub visu, int nProjectHandleApplication, Guid gdApplication)
		{
			if (visu.ProjectHandle == nProjectHandleApplication)
				return visu.Name;
			return APEnvironment.Engine.Projects.GetProjectByHandle(visu.ProjectHandle).Name + "." + visu.Name;
		}

		/// <summary>
		/// A visualization user management exists: the application holding the owning object has a visualization
		/// manager (which carries the user management). Where the owner lies in no application and bSearchAll is set,
		/// every application of the primary project is searched.
		/// </summary>
		internal static bool VisuUsermanagementExists(string stAppSpec, Guid gdOwningObject, bool bSearchAll)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid gdApplication = GetApplicationGuid(nProjectHandle, gdOwningObject);
			if (gdApplication != Guid.Empty)
				return FindApplicationObjectsByType(nProjectHandle, typeof(_3S.ElreVia.VisualObject.IVisualManagerObject6), gdApplication).Length > 0;
			if (!bSearchAll)
				return false;
			foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if (typeof(_3S.ElreVia.VisualObject.IVisualManagerObject6).IsAssignableFrom(mos.ObjectType))
					return true;
			}
			return false;
		}

		/// <summary>A visualization user management exists in the visualization manager given.</summary>
		internal static bool VisuUsermanagementExists(IMetaObject visualManager)
		{
			return visualManager != null && visualManager.Object is _3S.ElreVia.VisualObject.IVisualManagerObject6;
		}

		/// <summary>
		/// The objects of the type below the application (in tree order), not those below another
		/// application inside it.
		/// </summary>
		internal static IMetaObjectStub[] FindApplicationObjectsByType(int nProjectHandle, Type type, Guid gdApplication)
		{
			var found = new List<IMetaObjectStub>();
			var stack = new Stack<Guid>(new[] { gdApplication });
			while (stack.Count > 0)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stack.Pop());
				if (mos.ObjectGuid != gdApplication && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					continue;
				if (type.IsAssignableFrom(mos.ObjectType))
					found.Add(mos);
				for (int i = mos.SubObjectGuids.Length - 1; i >= 0; i--)
					stack.Push(mos.SubObjectGuids[i]);
			}
			return found.ToArray();
		}

		/// <summary>
		/// The overlay visualization (elements animated by the client, brought to the foreground) is
		/// active: a feature of the visualization profiles of the host's newer versions, which the
		/// repository's profiles do not carry.
		/// </summary>
		internal static bool IsOverlayVisuActive => false;

		/// <summary>A property node with its item, as the property tree shows it.</summary>
		internal static _3S.ElreVia.PropertyView.IPropertyViewNode CreatePropertyViewNode(string stName, string stDescription, string stCategory,
			_3S.ElreVia.PropertyView.PropertyViewAccess access, _3S.ElreVia.PropertyView.PropertyViewType type, object dataObject, string stId)
		{
			PropertyViewFactoryHelp.CreateNodeAndItem(out var node, out var item);
			item.Name = stName;
			item.Description = stDescription;
			item.Category = stCategory;
			item.Access = access;
			item.Type = type;
			item.DataObject = dataObject;
			if (stId != null && node is _3S.ElreVia.PropertyView.IPropertyViewNode3 node3)
				node3.SetId(stId);
			return node;
		}

		/// <summary>The first node of the tree (in tree order) that carries the attribute; null where none does.</summary>
		internal static ITypeNode FindFirstTypeNodeByAttribute(ITypeNodeTree tree, string stAttribute)
		{
			foreach (ITypeNode node in tree.TypeNodes)
			{
				ITypeNode[] found = FindTypeNodesByAttribute(node, stAttribute);
				if (found.Length > 0)
					return found[0];
			}
			return null;
		}

		/// <summary>
		/// Whether the visualization a frame references has an interface configuration (its
		/// hierarchical properties): the stand-in's visualizations have none.
		/// </summary>
		internal static bool CheckFrameInterfaceConfigurationExists(VisualizationNode node, int nProjectHandle, Guid guidOwningObject, out object hierarchicalProperties)
		{
			hierarchicalProperties = null;
			return false;
		}

		/// <summary>The nodes of the whole tree that carry the attribute, top node by top node.</summary>
		internal static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tree, string stAttribute)
		{
			var found = new List<ITypeNode>();
			foreach (ITypeNode node in tree.TypeNodes)
				found.AddRange(FindTypeNodesByAttribute(node, stAttribute));
			return found.ToArray();
		}

		/// <summary>The object's stub in the first open project that holds it; null where none does.</summary>
		/// <summary>The objects of the type at any depth below the object.</summary>
		internal static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int nProjectHandle, Guid gdParent) where T : class
		{
			return APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(T), gdParent).OfType<T>();
		}

		internal static IMetaObjectStub FindMetaObjectStubInAllProjects(Guid gdObject)
		{
			foreach (_3S.ElreVia.Core.IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, gdObject))
					return APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gdObject);
			}
			return null;
		}

		/// <summary>
		/// The nodes at and below the node that carry the attribute, in tree order.
		/// </summary>
		internal static ITypeNode[] FindTypeNodesByAttribute(ITypeNode node, string stAttribute)
		{
			var found = new List<ITypeNode>();
			var stack = new Stack<ITypeNode>(new[] { node });
			while (stack.Count > 0)
			{
				ITypeNode current = stack.Pop();
				if (current.Attributes != null && current.Attributes.HasAttribute(stAttribute))
					found.Add(current);
				for (int i = current.ChildCount - 1; i >= 0; i--)
					stack.Push(current.GetChild(i));
			}
			return found.ToArray();
		}

		/// <summary>
		/// The nodes at and below the node whose path ends with the suffix (e.g. "].Width"), in tree order.
		/// </summary>
		internal static ITypeNode[] FindTypeNodesByPathSuffix(ITypeNode node, string stSuffix)
		{
			var found = new List<ITypeNode>();
			var stack = new Stack<ITypeNode>(new[] { node });
			while (stack.Count > 0)
			{
				ITypeNode current = stack.Pop();
				if (current.CompletePath.EndsWith(stSuffix, StringComparison.Ordinal))
					found.Add(current);
				for (int i = current.ChildCount - 1; i >= 0; i--)
					stack.Push(current.GetChild(i));
			}
			return found.ToArray();
		}

		/// <summary>
		/// True when the archive being written stores objects of the object's type in a version older
		/// than the given one; false without archive information (the current format is written).
		/// </summary>
		internal static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version version)
		{
			if (info == null || obj == null)
				return false;
			Version archived = info.GetObjectVersion(obj.GetType());
			return archived != null && archived < version;
		}

		/// <summary>
		/// The application's visualization runs integrated in the development environment (online, in the host's own
		/// window): the host stand-in runs no integrated visualization (its online manager of it has no members).
		/// </summary>
		internal static bool IsIntegratedVisuActive(int nProjectHandle, Guid gdApplication) => false;

		/// <summary>
		/// The names of the visualizations usable as dialogs (as GetAllDialogs(type) finds them), as the application
		/// holding the object refers to them.
		/// </summary>
		internal static string[] GetAllDialogs(int nProjectHandle, Guid gdObject, DialogSearchType type)
		{
			Guid gdApplication = GetApplicationGuid(nProjectHandle, gdObject);
			var dialogs = new HashSet<string>(GetAllDialogs(type));
			return GetAllVisualizationStubs().Where(v => dialogs.Contains(v.Name)).Select(v => GetFullVisuname(v, nProjectHandle, gdApplication)).ToArray();
		}

		/// <summary>
		/// The variables of the interface of the dialog of that name (as GetAllDialogs names it for the object); none where
		/// no visualization has the name or the host has no interface service.
		/// </summary>
		internal static _3S.ElreVia.VisualObject.IVisualInterfaceVariable[] DetermineDialogParameters(string stDialog, int nProjectHandle, Guid gdObject)
		{
			Guid gdApplication = GetApplicationGuid(nProjectHandle, gdObject);
			IMetaObjectStub visu = GetAllVisualizationStubs().FirstOrDefault(v => GetFullVisuname(v, nProjectHandle, gdApplication) == stDialog);
			_3S.ElreVia.VisualObject.IVisualInterfaceService2 service = visu == null ? null : APEnvironment.CreateVisualInterfaceService();
			if (service == null)
				return new _3S.ElreVia.VisualObject.IVisualInterfaceVariable[0];
			service.Initialize((_3S.ElreVia.VisualObject.IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(visu.ProjectHandle, visu.ObjectGuid).Object);
			return service.GetVariables(_3S.ElreVia.VisualObject.GetVariablesRequest.All);
		}
	}
}
