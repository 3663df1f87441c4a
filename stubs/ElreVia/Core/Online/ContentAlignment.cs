// Stand-in for the host platform: how the data of a service tag is aligned.

namespace _3S.ElreVia.Core.Online
{
    public enum ContentAlignment
    {
        Align40,
        Align42
    }
}
