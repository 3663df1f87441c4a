// Stand-in for the host platform: an input action with the code snippets it generates.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputAction4 : IInputAction
    {
        System.Collections.Generic.IEnumerable<IInputCodeSnippet> STSnippets { get; }
    }
}
