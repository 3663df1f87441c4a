// Stand-in for the host platform: the description of a gateway driver parameter.

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayParamDescription
    {
        long Id { get; }

        string Name { get; }

        string Description { get; }

        ParamType ParamType { get; }

        object Default { get; }
    }
}
