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

        /// <summary>Removes the library of the name from each library manager below the application.</summary>
        private static void Unload(string stName, int nProjectHandle, Guid objectGuid)
        {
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
    }
}
