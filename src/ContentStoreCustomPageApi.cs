using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renraro.Lib.Exceptions;

namespace Renraro.ContentStore
{
    /// <summary>
    /// Manages custom pages within a content store; these calls take no cancellation token.
    /// </summary>
    public class ContentStoreCustomPageApi : ContentStoreApiBase
    {
        private ContentStoreCustomPageApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreCustomPageApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreCustomPageApi api = new ContentStoreCustomPageApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get an existing custom page by Id
        /// </summary>
        public Task<GetCustomPage> GetCustomPage(Guid contentStoreId, Guid customPageId)
        {
            return contentStoreSyncClient.CustomPagesGETAsync(contentStoreId, customPageId);
        }

        /// <summary>
        /// Get all existing custom pages
        /// </summary>
        public async Task<IEnumerable<GetCustomPage>> GetCustomPages(Guid contentStoreId)
        {
            return await contentStoreSyncClient.CustomPagesAllAsync(contentStoreId);
        }

        /// <summary>
        /// Create a custom page if it doesn't exist.
        /// </summary>
        public Task<Guid> CreateCustomPage(Guid contentStoreId, CustomPage customPage)
        {
            // Only creates a page that does not exist yet.
            return contentStoreSyncClient.CustomPagesPOSTAsync(contentStoreId, customPage);
        }

        /// <summary>
        /// Update a custom page if it exists. If IsDefault is set to true, other custom page with the same culture will be set to false.
        /// </summary>
        public Task UpdateCustomPage(Guid contentStoreId, Guid customPageId, CustomPage customPage)
        {
            // Setting IsDefault to true makes the service set it to false on other pages with the
            // same culture.
            return contentStoreSyncClient.CustomPagesPUTAsync(contentStoreId, customPageId, customPage);
        }

        /// <summary>
        /// Delete an existing custom page.
        /// </summary>
        public Task DeleteCustomPage(Guid contentStoreId, Guid customPageId)
        {
            return contentStoreSyncClient.CustomPagesDELETEAsync(contentStoreId, customPageId);
        }
    }
}
