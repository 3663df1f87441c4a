namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
    /// <summary>
    /// User data.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="username">Name of the user.</param>
        /// <param name="email">E-Mail address of the user.</param>
        public User(string username, string email)
        {
            // Both values are stored as given, with no null or format check, and no setter in this
            // class changes them later.
            this.Username = username;
            this.Email = email;
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Gets the E-Mail address.
        /// </summary>
        public string Email { get; private set; }
    }
}
