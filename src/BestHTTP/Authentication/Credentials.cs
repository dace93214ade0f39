using System;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Represents an credentials and it's used to provide user credentials for the Digest, Basic, etc. authentications.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// Constructor that initializes a new instance of the <see cref="Credentials"/> class setting its UserName and Password properties.
        /// </summary>
        public Credentials(string userName, string password) : this(AuthenticationTypes.Unknown, userName, password) {}

        /// <summary>
        /// Constructor that initializes a new instance of the <see cref="Credentials"/> class setting its UserName and Password properties.
        /// </summary>
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            // Values are stored as given, including null or empty strings, and cannot change
            // afterwards because the setters are private. The two-argument constructor leaves Type
            // as Unknown.
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// The type of the authentication. Must be set before used with the authentication handler!
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// UserName for the authentication.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Password for the authentication.
        /// </summary>
        public string Password { get; private set; }
    }
}
