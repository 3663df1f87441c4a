using System;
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
	}
}
