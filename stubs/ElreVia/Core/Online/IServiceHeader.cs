// Stand-in for the host platform: the header of a service answer.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceHeader
    {
        ushort CommandGroup { get; }

        ushort Command { get; }
    }
}
