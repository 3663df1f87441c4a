// Stand-in for the host platform: one change of the project structure.
namespace _3S.ElreVia.Core.Objects
{
    public interface IPSChange
    {
        PSChangeAction Action { get; }

        IPSNode AffectedNode { get; }
    }
}
