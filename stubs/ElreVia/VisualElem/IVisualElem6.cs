// Stand-in for the host platform: an element with its numeric id in the visualization.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem6 : IVisualElem5
    {
        int Id { get; set; }

        IVisualElemEditState EditState { get; set; }
    }
}
