using System;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Util
{
    /// <summary>
    /// The J1939 library an application references.
    /// </summary>
    public static class LibraryHelper
    {
        private static readonly Regex s_version = new Regex(@"J1939[^,]*,\s*(\d+(\.\d+){1,3})");

        /// <summary>
        /// The configuration version the application's J1939 library expects, which is its version
        /// (loaded gives it too); both null when the application references no J1939 library of a
        /// given version ("J1939, 3.5.10.0 (vendor)").
        /// </summary>
        public static Version GetLibConfigVersion(int nProjectHandle, Guid applicationGuid, out Version loadedLibConfigVersion)
        {
            loadedLibConfigVersion = null;
            if (applicationGuid == Guid.Empty)
                return null;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid).SubObjectGuids)
            {
                if (!(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object is ILibManObject libraries))
                    continue;
                Match match = Enumerable.Range(0, libraries.Count).Select(i => s_version.Match(libraries[i].Name)).FirstOrDefault(m => m.Success);
                if (match != null)
                {
                    loadedLibConfigVersion = new Version(match.Groups[1].Value);
                    return loadedLibConfigVersion;
                }
            }
            return null;
        }
    }
}
