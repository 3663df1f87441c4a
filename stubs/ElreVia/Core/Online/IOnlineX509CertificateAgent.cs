// Stand-in for the host platform: a device connection that manages the device's certificates.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineX509CertificateAgent
    {
        IList<IOnlineX509Scenario> ListScenarios();

        IList<X509Certificate2> ListCerts(OnlineX509TrustLevel trustLevel);

        /// <summary>Reads the certificate with the thumbprint from the device.</summary>
        X509Certificate2 UploadCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel);

        /// <summary>Writes the certificate to the device.</summary>
        void DownloadCert(X509Certificate2 certificate, OnlineX509TrustLevel trustLevel);

        void DeleteCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel, bool bDeleteKey);

        /// <summary>Starts the creation of a certificate for the scenario; the handle of the operation.</summary>
        ushort CreateSelfSignedCert(uint uiScenarioId, int nKeySize, uint uiDaysValid, string stCommonName);

        OnlineX509CertStates CheckCertOperation(ushort usOperationHandle, OnlineX509Operation operation, bool bRemoveWhenDone);
    }
}
