using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The libraries that an application's library managers reference (Guid.Empty: those of the
    /// project's global scope, the library managers at its top level), asked anew on every call.
    /// </summary>
    internal sealed class LibraryReferencesCache
    {
        internal static LibraryReferencesCache Singleton { get; } = new LibraryReferencesCache();

        private LibraryReferencesCache()
        {
        }

        internal string[] GetReferencedLibraries(int nProjectHandle, Guid gdApplication)
        {
            var names = new List<string>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (!typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) || !IsBelow(mos, gdApplication))
                    continue;
                var libraries = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
                foreach (ILibManItem item in libraries.GetAllLibraries(false))
                    names.Add(item.Name);
            }
            return names.ToArray();
        }

        /// <summary>Below the application, or (Guid.Empty) at the top of the project.</summary>
        private static bool IsBelow(IMetaObjectStub mos, Guid gdApplication)
        {
            if (gdApplication == Guid.Empty)
                return mos.ParentObjectGuid == Guid.Empty;
            for (Guid parent = mos.ParentObjectGuid; parent != Guid.Empty; parent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, parent).ParentObjectGuid)
                if (parent == gdApplication)
                    return true;
            return false;
        }
    }
}
