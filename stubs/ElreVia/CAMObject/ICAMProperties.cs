// Stand-in for the host platform: how a cam is compiled for the controller.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMProperties
    {
        CAMCompileType CompileType { get; set; }

        /// <summary>The number of samples of a point table.</summary>
        int Points { get; set; }
    }
}
