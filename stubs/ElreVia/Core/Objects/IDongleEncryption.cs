// Stand-in for the host platform: the encryption of a project with a licence dongle.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.Objects
{
    public interface IDongleEncryption
    {
        IEnumerable<string> GetRegisteredDongles();

        string GetDongleSerialNumber(string stDongleName);

        string GetDongleComment(string stDongleName);
    }
}
