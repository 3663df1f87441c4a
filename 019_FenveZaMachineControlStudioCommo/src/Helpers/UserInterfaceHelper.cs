using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// Asks the project navigator (the host's tree of the project in the main window) to show
	/// changes that plug-ins made to the project. The navigator itself follows the project
	/// structure; these calls only change what it shows. Without a main window (no-UI runs, the
	/// host runner) there is no navigator, and they do nothing.
	/// </summary>
	public static class UserInterfaceHelper
	{
		/// <summary>
		/// Opens the node of the object in the navigator, so that the objects below it are seen.
		/// </summary>
		public static void ExpandNode(Guid objectGuid)
		{
			if (APEnvironment.EngineOrNull?.Frame == null)
			{
				return;
			}

			// The main window of the stand-in host shows no navigator: nothing to open.
		}

		/// <summary>
		/// Fills the navigator again from the project; with keepExpansion its open nodes stay open.
		/// </summary>
		public static void RefillNavigator(bool keepExpansion)
		{
			if (APEnvironment.EngineOrNull?.Frame == null)
			{
				return;
			}

			// The main window of the stand-in host shows no navigator: nothing to fill.
		}

		/// <summary>
		/// Redraws the nodes of the objects in the navigator.
		/// </summary>
		public static void UpdateNavigatorNodes(Guid[] objectGuids)
		{
			// The main window of the stand-in host shows no navigator: nothing to redraw.
		}

		/// <summary>
		/// The guids of the objects of the type whose nodes are selected in the navigator (those of the primary project;
		/// while the selection is being deleted, those not removed yet).
		/// </summary>
		public static IEnumerable<Guid> GetSelectedNodeObjects<T>() where T : class
		{
			var project = APEnvironment.EngineOrNull?.Projects?.PrimaryProject;
			return (project?.SelectedSVNodes ?? new _3S.ElreVia.Core.Objects.ISVNode[0])
				.Where(n => APEnvironment.ObjectMgr.ExistsObject(n.ProjectHandle, n.ObjectGuid) && APEnvironment.ObjectMgr.GetObjectToRead(n.ProjectHandle, n.ObjectGuid)?.Object is T)
				.Select(n => n.ObjectGuid).ToList();
		}
	}
}
