using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    /// <summary>
    /// Manages content stores and their logo, header and background images for one tenant.
    /// </summary>
    public class ContentStoreApi : ContentStoreApiBase
    {
        /// <summary>
        /// Private so that instances only come from Create, which awaits the token fetch before any
        /// call can run.
        /// </summary>
        private ContentStoreApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreApi> Create(Guid? tenantId, ContentStoreCredentials credentials, CancellationToken cancellationToken = default)
        {
            ContentStoreApi api = new ContentStoreApi();
            await api.initialize(tenantId, credentials, cancellationToken);
            return api;
        }

        /// <summary>
        /// Get Content Stores
        /// </summary>
        public Task<ICollection<GetContentStoreBase>> GetAll(CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.ContentStoresAllAsync(cancellationToken);
        }

        /// <summary>
        /// Get Content Stores of a single tenant
        /// </summary>
        public Task<TenantStores> GetTenantStores(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.StoresAsync(tenantId, cancellationToken);
        }

        /// <summary>
        /// Get Content Store by Id
        /// </summary>
        public async Task<GetContentStore> Get(Guid apiContentStoreId, CancellationToken cancellationToken = default)
        {
            // Only a missing store is swallowed; a refused call or a network fault throws.
            try
            {
                return await contentStoreSyncClient.ContentStoresGETAsync(apiContentStoreId, cancellationToken);
            }
            catch (HttpRequestException exception) when (exception.Data["StatusCode"] is HttpStatusCode.NotFound)
            {
                // Callers get an empty object instead of an exception, so they must tell "not
                // found" apart from real data by its contents.
                return new GetContentStore();
            }
        }

        /// <summary>
        /// Create Content Store.
        /// </summary>
        public Task<Guid> CreateContentStore(ContentStore contentStore, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.ContentStoresPOSTAsync(contentStore, cancellationToken);
        }

        /// <summary>
        /// Update Content Store by Id. all values not included will be cleared / set to default value
        /// </summary>
        public Task UpdateContentStore(Guid contentStoreId, ContentStore contentStore, CancellationToken cancellationToken = default)
        {
            // The service clears every value the body leaves out, so send the whole store and not
            // just the changed fields.
            return contentStoreSyncClient.ContentStoresPATCHAsync(contentStoreId, contentStore, cancellationToken);
        }

        /// <summary>
        /// Save Content Store logo. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveContentStoreLogoImage(Guid contentStoreId, FileParameter file, CancellationToken cancellationToken = default)
        {
            // Logo, header and background each have their own endpoint, so one upload never
            // replaces another.
            return contentStoreSyncClient.LogoPATCHAsync(contentStoreId, file, cancellationToken);
        }

        /// <summary>
        /// Save Content Store header. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveContentStoreHeaderImage(Guid contentStoreId, FileParameter file, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.HeaderPATCHAsync(contentStoreId, file, cancellationToken);
        }

        /// <summary>
        /// Save Content Store background. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveContentStoreBackgroundImage(Guid contentStoreId, FileParameter file, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.BackgroundPATCHAsync(contentStoreId, file, cancellationToken);
        }

        /// <summary>
        /// Delete Content Store.
        /// </summary>
        public Task DeleteContentStore(Guid contentStoreId, CancellationToken cancellationToken = default)
        {
            // The image deletes below remove a single image and leave the store in place.
            return contentStoreSyncClient.ContentStoresDELETEAsync(contentStoreId, cancellationToken);
        }

        /// <summary>
        /// Delete Content Store logo.
        /// </summary>
        public Task DeleteContentStoreLogoImage(Guid contentStoreId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.LogoDELETEAsync(contentStoreId, cancellationToken);
        }

        /// <summary>
        /// Delete Content Store header.
        /// </summary>
        public Task DeleteContentStoreHeaderImage(Guid contentStoreId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.HeaderDELETEAsync(contentStoreId, cancellationToken);
        }

        /// <summary>
        /// Delete Content Store background.
        /// </summary>
        public Task DeleteContentStoreBackgroundImage(Guid contentStoreId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.BackgroundDELETEAsync(contentStoreId, cancellationToken);
        }
    }
}
