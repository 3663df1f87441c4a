// Stand-in for the host platform: the type of a gateway driver parameter.

namespace _3S.ElreVia.Core.Online
{
    public enum ParamType
    {
        PARAMETER_TYPE_STRING,
        PARAMETER_TYPE_INTEGER,
    }
}
