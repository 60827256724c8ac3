using System.Data.Common;

namespace Renraro.Model
{
    /// <summary>
    /// The addresses and scope read from a connection string; a missing key leaves null.
    /// </summary>
    public class ContentStoreApiConnection
    {
        /// <summary>
        /// Reads the keys ContentStoreSyncAddress, ContentStoreIdpAddress and Scope.
        /// </summary>
        public ContentStoreApiConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            ContentStoreSyncAddress = getValue(builder, nameof(ContentStoreSyncAddress));
            ContentStoreIdpAddress = getValue(builder, nameof(ContentStoreIdpAddress));
            Scope = getValue(builder, nameof(Scope));
        }

        /// <summary>
        /// Base address of the content store sync service.
        /// </summary>
        public string ContentStoreSyncAddress { get; }

        /// <summary>
        /// Base address of the identity provider.
        /// </summary>
        public string ContentStoreIdpAddress { get; }

        /// <summary>
        /// Scope asked for with the token.
        /// </summary>
        public string Scope { get; }

        private static string getValue(DbConnectionStringBuilder builder, string key)
        {
            return builder.TryGetValue(key, out object value) ? value as string : null;
        }
    }
}
