// Stand-in for the host platform: finds a visualization by its name (case ignored), first below the application, then
// in the whole project.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5C2E8B17-94D3-4F6A-B0E1-7A3D9C2F4E58}")]
    public class VisualObjectSearchAlgorithms : IVisualObjectSearchAlgorithms4
    {
        public bool FindVisualization(string stName, int nProjectHandle, Guid gdApplication, out int nVisuProjectHandle, out Guid gdVisuObject)
        {
            IMetaObjectStub[] visus = SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle).Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g))
                .Where(s => typeof(IVisualObject).IsAssignableFrom(s.ObjectType) && string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
            IMetaObjectStub found = visus.FirstOrDefault(s => Below(s, gdApplication)) ?? visus.FirstOrDefault();
            nVisuProjectHandle = found?.ProjectHandle ?? -1;
            gdVisuObject = found?.ObjectGuid ?? Guid.Empty;
            return found != null;
        }

        private static bool Below(IMetaObjectStub stub, Guid gdApplication)
        {
            for (Guid g = stub.ParentObjectGuid; g != Guid.Empty; g = SystemInstances.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, g).ParentObjectGuid)
                if (g == gdApplication)
                    return true;
            return false;
        }

        bool IVisualObjectSearchAlgorithms4.FindVisualization(string stName, int nProjectHandle, Guid gdApplication, ref int nVisuProjectHandle, ref Guid gdVisuObject)
        {
            if (!FindVisualization(stName, nProjectHandle, gdApplication, out int nFoundHandle, out Guid gdFound))
                return false;
            nVisuProjectHandle = nFoundHandle;
            gdVisuObject = gdFound;
            return true;
        }

        /// <summary>
        /// A visualization of the primary project by its name; one of another project (a library's) by the project's
        /// name and its own, dotted.
        /// </summary>
        public string GetVisualizationPathWithContext(int nProjectHandle, Guid gdVisuObject, int nPrimaryProjectHandle, Guid gdApplication) =>
            GetObjectPathWithContext(nProjectHandle, gdVisuObject, nPrimaryProjectHandle, gdApplication);

        /// <summary>Any object (a text list, an image pool) by the same rule as a visualization.</summary>
        public string GetObjectPathWithContext(int nProjectHandle, Guid gdObject, int nPrimaryProjectHandle, Guid gdApplication)
        {
            string stName = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject).Name;
            if (nProjectHandle == nPrimaryProjectHandle)
                return stName;
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return project == null ? stName : System.IO.Path.GetFileNameWithoutExtension(project.Path) + "." + stName;
        }

        /// <summary>The name in the primary project's context.</summary>
        public string GetVisualizationPath(int nProjectHandle, Guid gdVisuObject) =>
            GetVisualizationPathWithContext(nProjectHandle, gdVisuObject, SystemInstances.Engine.Projects.PrimaryProject?.Handle ?? -1, Guid.Empty);
    }
}
