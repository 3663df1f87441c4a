// Stand-in for the host platform: the helpers of the precompile step.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    public class PreCompileUtilities : IPreCompileUtilities4, IPreCompileUtilities6
    {
        public IGetLibInformation2 CreateBufferLibInfo() => new LibraryInformation();

        /// <summary>Asks the language model for the precompile context of every application of the open projects.</summary>
        public void EnforcePresenceOfAllPreCompileContexts(IProgressCallback callback)
        {
            var applications = SystemInstances.Engine.Projects.Projects.SelectMany(p => SystemInstances.ObjectMgr.GetAllObjects(p.Handle)
                .Where(g => typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(p.Handle, g).ObjectType))).ToArray();
            callback.NextTask("Precompile", applications.Length, "applications");
            foreach (Guid application in applications)
            {
                SystemInstances.LanguageModelMgr.GetPrecompileContext(application);
                callback.TaskProgress(application.ToString());
            }
        }
    }
}
