// Stand-in for the host platform: the description of a target (controller) as the runtime reports it.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
        ITargetIdent Ident { get; }
    }
}
