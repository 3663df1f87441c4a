// Stand-in for the host platform: an axis whose limits may be given by variables.
namespace _3S.ElreVia.VisualElem
{
    public interface IAxisSettings5 : IAxisSettings4
    {
        string MinimumVariable { get; set; }

        string MaximumVariable { get; set; }
    }
}
