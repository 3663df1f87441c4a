// Stand-in for the host platform: a piece of code an input action generates for the visualization (a statement or an
// expression, with the tag of the event it handles).
namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeSnippet
    {
        string Code { get; }

        byte Tag { get; }

        bool IsStatement { get; }
    }
}
