// Stand-in for the host platform: a project archive that needs a licence dongle to open.

namespace _3S.ElreVia.ProjectArchive
{
    public class DongleRequiredException : System.Exception
    {
    }
}
