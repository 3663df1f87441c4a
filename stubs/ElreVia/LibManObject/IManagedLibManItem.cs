// Stand-in for the host platform: a library manager's reference to an installed library.
namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibManItem : ILibManItem
    {
        /// <summary>The installed library; null when it is not installed.</summary>
        IManagedLibrary ManagedLibrary { get; }
    }
}
