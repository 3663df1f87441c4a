// Stand-in for the host platform: an assignment that is made again at each update (its value is an expression).
namespace _3S.ElreVia.VisuGenerated
{
    public interface IUpdateAssignment
    {
    }
}
