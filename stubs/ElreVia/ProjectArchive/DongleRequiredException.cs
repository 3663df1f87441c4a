// Stand-in for the host platform: a project archive that needs a licence dongle to open.

namespace _3S.ElreVia.ProjectArchive
{
    public class DongleRequiredException : System.Exception
    {
        public DongleRequiredException(string message, _3S.ElreVia.Core.Objects.IDongleEncryption dongleEncryption) : base(message)
        {
            DongleEncryption = dongleEncryption;
        }

        public _3S.ElreVia.Core.Objects.IDongleEncryption DongleEncryption { get; }
    }
}
