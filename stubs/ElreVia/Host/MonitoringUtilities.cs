// Stand-in for the host platform: finds the application a monitoring expression names by its
// device and application ("Device.Application.…") in the primary project.
using System;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{95738FA6-6255-41B2-A4E7-86210AFEB1E9}")]
    public class MonitoringUtilities : IMonitoringUtilities
    {
        /// <summary>The application of that name below the device of that name (null: the device's only
        /// application); Guid.Empty where there is none.</summary>
        public Guid GetApplicationGuid(string stDevice, string stApplication)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return Guid.Empty;
            var om = SystemInstances.ObjectMgr;
            var device = om.GetAllObjects(project.Handle).Select(g => om.GetMetaObjectStub(project.Handle, g))
                .FirstOrDefault(m => m.ParentObjectGuid == Guid.Empty && string.Equals(m.Name, stDevice, StringComparison.OrdinalIgnoreCase));
            if (device == null)
                return Guid.Empty;
            var applications = om.GetAllObjects(project.Handle).Select(g => om.GetMetaObjectStub(project.Handle, g))
                .Where(m => typeof(IApplicationObject).IsAssignableFrom(m.ObjectType) && IsBelow(m, device.ObjectGuid)).ToList();
            var application = stApplication == null
                ? (applications.Count == 1 ? applications[0] : null)
                : applications.FirstOrDefault(m => string.Equals(m.Name, stApplication, StringComparison.OrdinalIgnoreCase));
            return application?.ObjectGuid ?? Guid.Empty;
        }

        private static bool IsBelow(Core.Objects.IMetaObjectStub stub, Guid ancestor)
        {
            for (Guid parent = stub.ParentObjectGuid; parent != Guid.Empty; parent = SystemInstances.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, parent).ParentObjectGuid)
                if (parent == ancestor)
                    return true;
            return false;
        }

        /// <summary>What was downloaded; a login of the stand-in downloads nothing, so a logged-in
        /// application runs its compile information.</summary>
        public ICompileContext GetReferenceContext(Guid applicationGuid) =>
            ((ILanguageModelManager20)SystemInstances.LanguageModelMgr).GetReferenceContextIfAvailable(applicationGuid)
            ?? (SystemInstances.OnlineMgr.GetApplication(applicationGuid)?.IsLoggedIn == true ? SystemInstances.LanguageModelMgr.GetCompileContext(applicationGuid) : null);
    }
}
