// Stand-in for the host platform: a version number.

namespace _3S.ElreVia.Core
{
    public interface IVersion
    {
        int Major { get; set; }

        int Minor { get; set; }

        int Build { get; set; }

        int Revision { get; set; }
    }
}
