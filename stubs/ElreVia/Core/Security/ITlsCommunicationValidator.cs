// Stand-in for the host platform: checks the certificates of a TLS session with a device.
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace _3S.ElreVia.Core.Security
{
    public interface ITlsCommunicationValidator
    {
        bool ValidateServerCert(string stNodeName, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors);

        X509Certificate SelectCertForClientAuthentication(string stServerName, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers);

        void CheckTlsStream(string stNodeName, SslStream stream);
    }
}
