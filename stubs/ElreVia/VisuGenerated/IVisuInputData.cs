// Stand-in for the host platform: a client's input data in the integrated visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisuInputData
    {
        IVisu_EditboxInput Get_editboxinput();
    }
}
