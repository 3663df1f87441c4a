// Stand-in for the host platform: a library referenced by a library manager.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibManItem
    {
        string Name { get; }

        /// <summary>The namespace the library is referenced under.</summary>
        string Namespace { get; }

        /// <summary>The library's file.</summary>
        IFileReference FileReference { get; }
}
}
