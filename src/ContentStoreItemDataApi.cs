/*
 * Reads item data and item data references for one item in a content store, and writes item data
 * back in batches. The batch size comes from the app setting ContentStore:ItemData:ChunkSize,
 * default 500, read in the private constructor that Create runs before initialize. UpdateItemDatas
 * splits the input into arrays of at most that size and sends them one after another, awaiting
 * each call before the next.
 */
using Renraro.EnumerableUtils;
using Renraro.Lib.Utils;
using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    public class ContentStoreItemDataApi : ContentStoreApiBase
    {
        /// <summary>
        /// Static, so each new instance's constructor overwrites the value for all instances.
        /// </summary>
        private static int _chunkSize = 500;

        private ContentStoreItemDataApi()
        {
            _chunkSize = SettingsUtils.GetIntegerSettingOrDefault(ConfigurationManager.AppSettings, "ContentStore:ItemData:ChunkSize", 500);
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreItemDataApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreItemDataApi api = new ContentStoreItemDataApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get all ItemDataAnswers for incomplete data types related to the excluded meta data
        /// </summary>
        public async Task<IEnumerable<GetItemData>> GetItemDatas(Guid contentStoreId, Guid itemId, CancellationToken cancellationToken)
        {
            return await contentStoreSyncClient.ItemDataAllAsync(contentStoreId, itemId, cancellationToken);
        }

        public async Task<IEnumerable<GetItemDataReference>> GetItemDataReferences(Guid contentStoreId, Guid itemId, CancellationToken cancellationToken)
        {
            return await contentStoreSyncClient.ReferenceAsync(contentStoreId, itemId, cancellationToken);
        }

        /// <summary>
        /// Update the ItemData ItemDataAnswers that have changed. Only add ItemData that has changed.
        /// </summary>
        public async Task UpdateItemDatas(Guid contentStoreId, Guid itemId, IEnumerable<ItemData> itemDatas, CancellationToken cancellationToken)
        {
            // Example: 1234 items with chunk size 500 give three calls of 500, 500 and 234 items;
            // an empty input makes no call. A failing call ends the loop with earlier chunks
            // already sent.
            foreach (ItemData[] chunk in itemDatas.Chunk(_chunkSize))
            {
                await contentStoreSyncClient.ItemDataAsync(contentStoreId, itemId, chunk, cancellationToken);
            }
        }
    }
}
