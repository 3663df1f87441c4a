// Stand-in for the host platform: a node added to the project structure; PastedObject is set when it came from the clipboard.
namespace _3S.ElreVia.Core.Objects
{
    public interface IPSAdd : IPSChange
    {
        object PastedObject { get; }
    }
}
