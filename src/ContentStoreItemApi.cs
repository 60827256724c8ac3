using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    /// <summary>
    /// Manages item configurations within a content store.
    /// </summary>
    public class ContentStoreItemApi : ContentStoreApiBase
    {
        private ContentStoreItemApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreItemApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreItemApi api = new ContentStoreItemApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get an existing Item Configuration by Id
        /// </summary>
        public Task<GetItemConfiguration> GetItemConfiguration(Guid contentStoreId, Guid itemConfigurationId, CancellationToken cancellationToken)
        {
            return contentStoreSyncClient.ItemConfigurationsGETAsync(contentStoreId, itemConfigurationId, cancellationToken);
        }

        /// <summary>
        /// Get all existing Item Configurations
        /// </summary>
        public Task<ICollection<GetItemConfiguration>> GetItemConfigurations(Guid contentStoreId, CancellationToken cancellationToken)
        {
            return contentStoreSyncClient.ItemConfigurationsAllAsync(contentStoreId, cancellationToken);
        }


        /// <summary>
        /// Create an Item Configuration if it doesn't exist.
        /// </summary>
        public Task<Guid> CreateItemConfiguration(Guid contentStoreId, ItemConfiguration itemConfiguration, CancellationToken cancellationToken)
        {
            // Only creates a configuration that does not exist yet.
            return contentStoreSyncClient.ItemConfigurationsPOSTAsync(contentStoreId, itemConfiguration, cancellationToken);
        }

        /// <summary>
        /// Update an Item Configuration if it exists. Otherwise, create an Configuration.
        /// </summary>
        public Task UpdateItemConfiguration(Guid contentStoreId, Guid itemId, ItemConfiguration itemConfiguration, CancellationToken cancellationToken)
        {
            // Creates the configuration when none exists with this id, so it also works as an
            // upsert.
            return contentStoreSyncClient.ItemConfigurationsPATCHAsync(contentStoreId, itemId, itemConfiguration, cancellationToken);
        }

        /// <summary>
        /// Delete an existing Item Configuration.
        /// </summary>
        public Task DeleteItemConfiguration(Guid contentStoreId, Guid itemConfigurationId, CancellationToken cancellationToken)
        {
            return contentStoreSyncClient.ItemConfigurationsDELETEAsync(contentStoreId, itemConfigurationId, cancellationToken);
        }
    }
}
