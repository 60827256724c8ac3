using Renraro.Model;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    /// <summary>
    /// Manages the settings and branding images of a tenant.
    /// </summary>
    public class ContentStoreTenantSettingsApi : ContentStoreApiBase
    {
        private ContentStoreTenantSettingsApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreTenantSettingsApi> Create(Guid? tenantId, ContentStoreCredentials credentials, CancellationToken cancellationToken = default)
        {
            ContentStoreTenantSettingsApi api = new ContentStoreTenantSettingsApi();
            await api.initialize(tenantId, credentials, cancellationToken);
            return api;
        }

        /// <summary>
        /// Get Tenant Settings
        /// </summary>
        public Task<TenantSettings> GetTenantSettings(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.SettingsGETAsync(tenantId, cancellationToken);
        }

        /// <summary>
        /// Create Tenant Settings.
        /// </summary>
        public Task<TenantSettings> CreateTenantSettings(Guid tenantId, TenantSettings settings, CancellationToken cancellationToken = default)
        {
            // Returns the settings the service stored.
            return contentStoreSyncClient.SettingsPOSTAsync(tenantId, settings, cancellationToken);
        }

        /// <summary>
        /// Update Tenant Settings. all values not included will be cleared / set to default value
        /// </summary>
        public Task UpdateTenantSettings(Guid tenantId, TenantSettings settings, CancellationToken cancellationToken = default)
        {
            // The service clears every value the body leaves out, so send the full settings
            // object.
            return contentStoreSyncClient.SettingsPUTAsync(tenantId, settings, cancellationToken);
        }

        /// <summary>
        /// Delete Tenant Settings.
        /// </summary>
        public Task DeleteTenantSettings(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.SettingsDELETEAsync(tenantId, cancellationToken);
        }

        /// <summary>
        /// Save Tenant logo. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveLogo(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            // Uses the tenant-level endpoint, which is separate from the content store logo
            // endpoint of the same name.
            return contentStoreSyncClient.LogoPATCH2Async(tenantId, file, cancellationToken);
        }

        /// <summary>
        /// Delete Tenant logo.
        /// </summary>
        public Task DeleteLogo(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.LogoDELETE2Async(tenantId, cancellationToken);
        }

        /// <summary>
        /// Save FavIcon. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveFavIcon(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            // The favicon has its own endpoint, so it never replaces the logo or the background.
            return contentStoreSyncClient.FavIconPATCHAsync(tenantId, file, cancellationToken);
        }

        /// <summary>
        /// Delete FavIcon.
        /// </summary>
        public Task DeleteFavIcon(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.FavIconDELETEAsync(tenantId, cancellationToken);
        }


        /// <summary>
        /// Save Tenant Background. Supports JPG,JPEG,PNG and SVG filetypes. Max file size is 25 MB.
        /// </summary>
        public Task SaveBackground(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            // This is the tenant background, separate from each content store's background.
            return contentStoreSyncClient.BackgroundPATCH2Async(tenantId, file, cancellationToken);
        }


        /// <summary>
        /// Delete Tenant Background.
        /// </summary>
        public Task DeleteBackground(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return contentStoreSyncClient.BackgroundDELETE2Async(tenantId, cancellationToken);
        }
    }
}
