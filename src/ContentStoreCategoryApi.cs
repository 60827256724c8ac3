/*
 * Reads and replaces the categories of one content store through the client set up by
 * ContentStoreApiBase. The constructor is private, so Create is the only way to get an instance,
 * and it awaits initialize before returning. Create takes no cancellation token, so the token
 * request during setup cannot be cancelled.
 */
using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    public class ContentStoreCategoryApi : ContentStoreApiBase
    {
        private ContentStoreCategoryApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreCategoryApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreCategoryApi api = new ContentStoreCategoryApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get all categories for a content store
        /// </summary>
        public async Task<IEnumerable<GetCategory>> GetCategories(Guid contentStoreId, CancellationToken cancellationToken)
        {
            return await contentStoreSyncClient.CategoriesAllAsync(contentStoreId, cancellationToken);
        }

        /// <summary>
        /// Update categories for a content store.
        /// </summary>
        public Task UpdateCategories(Guid contentStoreId, IEnumerable<Category> category, CancellationToken cancellationToken)
        {
            // The whole category collection is sent in a single POST call.
            return contentStoreSyncClient.CategoriesPOSTAsync(contentStoreId, category, cancellationToken);
        }
    }
}
