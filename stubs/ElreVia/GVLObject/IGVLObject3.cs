// Stand-in for the host platform: one version of the GVLObject interface (parameter lists, file links).
namespace _3S.ElreVia.GVLObject
{
    public interface IGVLObject3 : IGVLObject2
    {
        bool ParameterList { get; set; }

        void UpdateFileLink();
    }
}
