// Stand-in for the host platform: the file of a library that a library manager references.
namespace _3S.ElreVia.LibManObject
{
    public interface IFileReference
    {
        /// <summary>The file's path (bResolvePlaceholders: with the placeholders of the path resolved).</summary>
        string GetAbsolutePath(bool bResolvePlaceholders);

        /// <summary>The file's path as it is referenced (relative to the project; '\\' between folders).</summary>
        string RelativePath { get; }

        /// <summary>The file's content kept in the project (embedded), or read from its file.</summary>
        byte[] GetPhysicalData();

        /// <summary>The file's content is kept in the project, not in a file of its own.</summary>
        bool Embedded { get; }
    }
}
