// Stand-in for the host platform: the declaration part of a POU or GVL.
namespace _3S.ElreVia.VarDeclObject
{
    public interface IVarDeclObject
    {
    }
}
