// Stand-in for the host platform: one version of the GetLibInformation interface.
using System;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IGetLibInformation2 : IGetLibInformation
    {
        /// <summary>The libraries the application references.</summary>
        ILibManItem[] GetProjectLibs(int nProjectHandle, Guid applicationGuid);

        /// <summary>The libraries a (library) project references.</summary>
        ILibManItem[] GetProjectLibs(int nProjectHandle);

        /// <summary>The installed library of the reference; null when it names none.</summary>
        IManagedLibrary GetManagedLib(ILibManItem item);
    }
}
