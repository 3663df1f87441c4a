using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The names by which generated code names a visualization.</summary>
	internal static class VisuNameUtils
	{
		/// <summary>
		/// The visualization's name with its path: the names of the objects it lies below, from below its application
		/// (or the project's top where it lies in none) down to itself, joined by dots; with bWithProjectName the project's
		/// name before them. gdApplication names the application to start below (Guid.Empty: the visualization's own).
		/// </summary>
		internal static string GetFullVisuname(VisualObject visualObject, Guid gdApplication, bool bWithProjectName)
		{
			IMetaObject mo = visualObject.MetaObject;
			if (gdApplication == Guid.Empty)
				gdApplication = Utilities.GetApplicationGuid(mo.ProjectHandle, mo.ObjectGuid);
			var names = new List<string> { mo.Name };
			Guid gdParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid).ParentObjectGuid;
			while (gdParent != Guid.Empty && gdParent != gdApplication && APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, gdParent))
			{
				IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, gdParent);
				names.Insert(0, parent.Name);
				gdParent = parent.ParentObjectGuid;
			}
			if (bWithProjectName)
				names.Insert(0, APEnvironment.Engine.Projects.GetProjectByHandle(mo.ProjectHandle).Name);
			return string.Join(".", names);
		}
	}
}
