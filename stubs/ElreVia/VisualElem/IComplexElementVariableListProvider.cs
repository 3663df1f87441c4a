// Stand-in for the host platform: a complex element's provider that names the variables its init code uses.
namespace _3S.ElreVia.VisualElem
{
    public interface IComplexElementVariableListProvider
    {
        string[] VariableList { get; }
    }
}
