// Stand-in for the host platform: a validator that names the device for the client certificate.

namespace _3S.ElreVia.Core.Security
{
    public interface ITlsCommunicationValidator2 : ITlsCommunicationValidator
    {
        string GetCustomNodeNameForClientAuthentication(string stNodeName);
    }
}
