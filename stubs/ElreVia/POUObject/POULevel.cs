// Stand-in for the host platform: the kind of a POU (program, function block, function).
namespace _3S.ElreVia.POUObject
{
    public enum POULevel
    {
        Program,
        FunctionBlock,
        Function,
    }
}
