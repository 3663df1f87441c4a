// Stand-in for the host platform: a client's data in the integrated visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisuClientData
    {
        IVisuInputData Get_inputdata();
    }
}
