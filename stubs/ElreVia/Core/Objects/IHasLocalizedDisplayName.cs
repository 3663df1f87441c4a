// Stand-in for the host platform: an object whose name in the tree is shown translated.
namespace _3S.ElreVia.Core.Objects
{
    public interface IHasLocalizedDisplayName
    {
        /// <summary>The object's name in the tree, in the language of the user interface.</summary>
        string LocalizedDisplayName { get; }
    }
}
