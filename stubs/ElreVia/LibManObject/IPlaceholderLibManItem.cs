// Stand-in for the host platform: a library referenced through a placeholder ("#Name").
namespace _3S.ElreVia.LibManObject
{
    public interface IPlaceholderLibManItem : ILibManItem
    {
        /// <summary>The installed library the placeholder resolves to; null when none is installed.</summary>
        IManagedLibrary EffectiveResolution { get; }
    }
}
