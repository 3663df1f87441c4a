// Stand-in for the host platform: the request for the password of encrypted objects.

namespace _3S.ElreVia.Core.Objects
{
    public class PromptEncryptionPasswordEventArgs : System.EventArgs
    {
        /// <summary>The password given (null: none).</summary>
        public string Password { get; private set; }

        /// <summary>Loads the encrypted objects with this password.</summary>
        public void Proceed(string stPassword) => Password = stPassword;
    }
}
