using Renraro.Model;
using System;
using System.Threading.Tasks;
namespace Renraro.ContentStore
{
    /// <summary>
    /// Manages users; these calls take no cancellation token.
    /// </summary>
    public class ContentStoreUserApi : ContentStoreApiBase
    {
        private ContentStoreUserApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreUserApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreUserApi api = new ContentStoreUserApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get all existing Users
        /// </summary>
        public Task<System.Collections.Generic.ICollection<GetUser>> GetUsers()
        {
            return contentStoreSyncClient.UsersAllAsync();
        }

        /// <summary>
        /// Create a User if it doesn't exist.
        /// </summary>
        public Task<GetUser> CreateUser(User User)
        {
            // Only creates a user that does not exist yet.
            return contentStoreSyncClient.UsersPOSTAsync(User);
        }

        /// <summary>
        /// Update a User if it exists. Otherwise, create a User.
        /// </summary>
        public Task<GetUser> UpdateUser(Guid UserId, User User)
        {
            // Creates the user when none exists with this id.
            return contentStoreSyncClient.UsersPUTAsync(UserId, User);
        }

        /// <summary>
        /// Delete an existing User.
        /// </summary>
        public Task DeleteUser(Guid UserId)
        {
            return contentStoreSyncClient.UsersDELETEAsync(UserId);
        }
    }
}
