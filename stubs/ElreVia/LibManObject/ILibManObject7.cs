// Stand-in for the host platform: one version of the LibManObject interface: with the placeholder
// redirections the library manager keeps.
namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObject7 : ILibManObject
    {
        IPlaceholderRedirection PlaceholderRedirection { get; }
    }
}
