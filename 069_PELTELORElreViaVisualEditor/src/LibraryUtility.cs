using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The libraries that elements placed in the editor need, referenced in the application's library manager.</summary>
	internal static class LibraryUtility
	{
		internal const string TRACE_MANAGER_LIBRARY = "#TraceManager";

		internal const string CMP_TRACE_MGR_LIBRARY = "#CmpTraceMgr";

		internal const string VISU_GLOBAL_CLIENT_MANAGER_LIBRARY = "#VisuGlobalClientManager";

		internal const string TREND_STORAGE_ACCESS_LIBRARY = "#TrendStorageAccess";

		/// <summary>The trace element's library.</summary>
		internal static void TryToInsertTraceManagerLibrary(int nProjectHandle, Guid guidApplication) => TryToInsertLibrary(nProjectHandle, guidApplication, TRACE_MANAGER_LIBRARY);

		/// <summary>The runtime trace element's library.</summary>
		internal static void TryToInsertCmpTraceMgrLibrary(int nProjectHandle, Guid guidApplication) => TryToInsertLibrary(nProjectHandle, guidApplication, CMP_TRACE_MGR_LIBRARY);

		/// <summary>The library of the client id an input action uses.</summary>
		internal static void TryToInsertVisuGlobalClientManagerLibrary(int nProjectHandle, Guid guidApplication) => TryToInsertLibrary(nProjectHandle, guidApplication, VISU_GLOBAL_CLIENT_MANAGER_LIBRARY);

		/// <summary>The trend element's storage library.</summary>
		internal static void TryToInsertTrendStorageAccessLibrary(int nProjectHandle, Guid guidApplication) => TryToInsertLibrary(nProjectHandle, guidApplication, TREND_STORAGE_ACCESS_LIBRARY);

		/// <summary>References the library in the first library manager below the application, when it has one.</summary>
		private static void TryToInsertLibrary(int nProjectHandle, Guid guidApplication, string stLibrary)
		{
			foreach (IObject obj in APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ILibManObject), guidApplication))
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, obj.MetaObject.ObjectGuid);
				((ILibManObject)metaObject.Object).AddLibrary(stLibrary);
				APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
				return;
			}
		}
	}
}
