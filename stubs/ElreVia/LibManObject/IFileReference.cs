// Stand-in for the host platform: the file of a library that a library manager references.
namespace _3S.ElreVia.LibManObject
{
    public interface IFileReference
    {
        /// <summary>The file's path (bResolvePlaceholders: with the placeholders of the path resolved).</summary>
        string GetAbsolutePath(bool bResolvePlaceholders);
    }
}
