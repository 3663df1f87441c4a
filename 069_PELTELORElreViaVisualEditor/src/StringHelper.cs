using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal static class StringHelper
	{
		/// <summary>The online state as the editor's tool tip shows it: the application and the instance shown, or "Offline".</summary>
		internal static string GetOnlineStateString(Guid gdApplication, string stInstancePath)
		{
			if (gdApplication == Guid.Empty)
				return "Offline";
			var primary = APEnvironment.Engine.Projects.PrimaryProject;
			string stApplication = primary != null && APEnvironment.ObjectMgr.ExistsObject(primary.Handle, gdApplication)
				? APEnvironment.ObjectMgr.GetFullName(primary.Handle, gdApplication)
				: gdApplication.ToString("B");
			return string.IsNullOrEmpty(stInstancePath) ? "Online: " + stApplication : "Online: " + stApplication + " (" + stInstancePath + ")";
		}
	}
}
