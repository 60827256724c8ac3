namespace Renraro.Model
{
    /// <summary>
    /// The connection string and the client credentials that an API instance signs in with.
    /// </summary>
    public class ContentStoreCredentials
    {
        /// <summary>
        /// For example ContentStoreSyncAddress=http://127.0.0.1:5080/;ContentStoreIdpAddress=http://127.0.0.1:5080;Scope=contentstore
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Client id at the identity provider.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Client secret at the identity provider.
        /// </summary>
        public string ClientSecret { get; set; }
    }
}
