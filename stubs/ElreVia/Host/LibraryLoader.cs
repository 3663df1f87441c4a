// Stand-in for the host platform: the library loader: unloads a system library, or the library of a
// placeholder ("#Placeholder" in a library manager), from the library managers below an application.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{1D7C3F58-92E4-4B06-A8D1-6F2E9B5C7A34}")]
    [SystemInterface("_3S.ElreVia.LibManObject.ILibraryLoader")]
    public class LibraryLoader : ILibraryLoader6
    {
        public void UnloadSystemLibrary(string stLibrary, int nProjectHandle, Guid applicationGuid) => Unload(stLibrary, nProjectHandle, applicationGuid);

        public void UnloadSystemPlaceholderLibrary(string stPlaceholder, int nProjectHandle, Guid applicationGuid, Guid placeholderResolutionGuid) =>
            Unload("#" + stPlaceholder, nProjectHandle, applicationGuid);

        /// <summary>References the placeholder ("#Placeholder") in each library manager right below the application (the
        /// empty guid: at the project's top); a manager that references it already keeps it once.</summary>
        public void LoadPlaceholderLibrary(string stPlaceholder, string stLibParameters, int nProjectHandle, Guid targetGuid, Guid globalGuid, bool bLoad)
        {
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle).Where(g => SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == targetGuid
                && typeof(ILibManObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType)).ToArray())
            {
                IMetaObject modified = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, g);
                try
                {
                    ((ILibManObject)modified.Object).AddLibrary("#" + stPlaceholder);
                }
                finally
                {
                    SystemInstances.ObjectMgr.SetObject(modified, true, null);
                }
            }
        }

        /// <summary>Removes the library of the name from each library manager below the application.</summary>
        /// <summary>The names of the libraries that the library managers below the application (the empty guid: at the project's top) reference.</summary>
        public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, Core.TargetSettings.ITargetSettings targetSettings, string stRequiringLibrary, bool bRecursive, bool bWithPlaceholders) =>
            SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle)
                .Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g))
                .Where(stub => stub.ParentObjectGuid == applicationGuid && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                .SelectMany(stub => ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object).GetAllLibraries(bRecursive))
                .Select(l => l.Name).Where(n => bWithPlaceholders || !n.StartsWith("#")).Distinct().ToArray();

        private static void Unload(string stName, int nProjectHandle, Guid objectGuid)
        {
            // The empty guid: the library managers at the project's top.
            if (objectGuid == Guid.Empty)
            {
                foreach (Guid top in SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle).Where(g => SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty).ToArray())
                    Unload(stName, nProjectHandle, top);
                return;
            }
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (meta.Object is ILibManObject libraries && libraries.GetAllLibraries(false).FirstOrDefault(l => l.Name == stName) is ILibManItem item)
            {
                IMetaObject modified = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                try
                {
                    ((ILibManObject)modified.Object).Remove(item);
                }
                finally
                {
                    SystemInstances.ObjectMgr.SetObject(modified, true, null);
                }
            }
            foreach (Guid child in meta.SubObjectGuids)
                Unload(stName, nProjectHandle, child);
        }

        /// <summary>The open project whose path the library file is; -1 for none.</summary>
        public int GetProjectHandle(string stLibraryPath) =>
            SystemInstances.Engine.Projects.Projects.FirstOrDefault(p => string.Equals(p.Path, stLibraryPath, StringComparison.OrdinalIgnoreCase))?.Handle ?? -1;
}
}
