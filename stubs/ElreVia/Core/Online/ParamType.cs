// Stand-in for the host platform: the type of a gateway driver parameter.

namespace _3S.ElreVia.Core.Online
{
    public enum ParamType
    {
        PARAMETER_TYPE_STRING,
        PARAMETER_TYPE_INTEGER,
        String = PARAMETER_TYPE_STRING,
        StringAnsi = PARAMETER_TYPE_STRING,
        Integer = PARAMETER_TYPE_INTEGER,
        Int32 = PARAMETER_TYPE_INTEGER,
        Boolean,
        Int16,
        Int64,
        UInt16,
        UInt32,
        StringUnicode,
    }
}
