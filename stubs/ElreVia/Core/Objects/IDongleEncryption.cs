// Stand-in for the host platform: the encryption of a project with a licence dongle.

namespace _3S.ElreVia.Core.Objects
{
    public interface IDongleEncryption
    {
    }
}
