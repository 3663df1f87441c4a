// Stand-in for the host platform: one version of the GVLObject interface (network variables).
namespace _3S.ElreVia.GVLObject
{
    public interface IGVLObject2 : IGVLObject
    {
        INetVarProperties NetVarProperties { get; set; }

        INetVarProperties CreateNetVarProperties();
    }
}
