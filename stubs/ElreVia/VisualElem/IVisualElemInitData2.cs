// Stand-in for the host platform: the data of a new element whose type the element repository resolves by its name.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemInitData2 : IVisualElemInitData
    {
        string TypeName { get; }
    }
}
