// Stand-in for the host platform: a library manager: the libraries an application (or the project) references.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObject : IObject, System.Collections.IEnumerable
    {
        void Remove(ILibManItem item);

        int Count { get; }

        ILibManItem this[int nIndex] { get; }

        /// <summary>References the library ("#Name" names a placeholder); a library referenced already is kept once.</summary>
        void AddLibrary(string stName);

        /// <summary>The libraries referenced (bRecursive: with the libraries they reference).</summary>
        ILibManItem[] GetAllLibraries(bool bRecursive);
    }
}
