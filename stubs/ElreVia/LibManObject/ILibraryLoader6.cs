// Stand-in for the host platform: the library loader: unloads a system library (or a placeholder's)
// from the library manager of an application.
using System;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryLoader6 : ILibraryLoader
    {
        void UnloadSystemLibrary(string stLibrary, int nProjectHandle, Guid applicationGuid);

        void UnloadSystemPlaceholderLibrary(string stPlaceholder, int nProjectHandle, Guid applicationGuid, Guid placeholderResolutionGuid);

        /// <summary>References the placeholder (its default resolution in stLibParameters) in the library managers of the
        /// target application.</summary>
        void LoadPlaceholderLibrary(string stPlaceholder, string stLibParameters, int nProjectHandle, Guid targetGuid, Guid globalGuid, bool bLoad);

        /// <summary>The handle of the open project that the library file is; -1 for none.</summary>
        int GetProjectHandle(string stLibraryPath);
}
}
