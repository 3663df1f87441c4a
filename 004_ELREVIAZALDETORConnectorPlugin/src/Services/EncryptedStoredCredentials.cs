using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// Persisted record of server credentials; the username and password are held as byte arrays.
    /// </summary>
    [TypeGuid("{9A3E9870-5B1B-4C43-9B3A-D121AC41E3AA}")]
    [StorageVersion("1.0.0.0")]
    public class EncryptedStoredCredentials : GenericObject2
    {
        [DefaultSerialization("ServerUrl")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.0")]
        public string ServerUrl { get; set; }

        [DefaultSerialization("Username")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.0")]
        public byte[] Username { get; set; }

        /// <summary>
        /// The storage key differs from the property name; changing it would orphan already saved
        /// passwords.
        /// </summary>
        [DefaultSerialization("AuthToken")] // Keep this name to not lose existing credentials
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.0")]
        public byte[] Password { get; set; }
    }
}
