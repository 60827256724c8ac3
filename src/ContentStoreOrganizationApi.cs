/*
 * Wraps the organization endpoints of the Content Store client: list, get by id, create, update
 * and delete. Each method hands back the client's task as is, without awaiting or catching, so any
 * HTTP failure reaches the caller unchanged. None of the methods takes a cancellation token.
 * Create awaits initialize before returning the instance, so the shared client is set before any
 * of these calls.
 */
using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    public class ContentStoreOrganizationApi : ContentStoreApiBase
    {
        private ContentStoreOrganizationApi()
        {
        }

        /// <summary>
        /// Create an API instance.
        /// </summary>
        public static async Task<ContentStoreOrganizationApi> Create(Guid? tenantId, ContentStoreCredentials credentials)
        {
            ContentStoreOrganizationApi api = new ContentStoreOrganizationApi();
            await api.initialize(tenantId, credentials);
            return api;
        }

        /// <summary>
        /// Get all existing Organizations
        /// </summary>
        public Task<ICollection<GetOrganization>> GetOrganizations()
        {
            return contentStoreSyncClient.OrganizationsAllAsync();
        }

        /// <summary>
        /// Get an Organization by Id
        /// </summary>
        public Task<GetOrganization> GetOrganization(Guid organizationId)
        {
            return contentStoreSyncClient.OrganizationsGETAsync(organizationId);
        }

        /// <summary>
        /// Create an Organization
        /// </summary>
        public Task<GetOrganization> CreateOrganization(Organization organization)
        {
            // Returns the organization as the service sends it back after creation.
            return contentStoreSyncClient.OrganizationsPOSTAsync(organization);
        }

        /// <summary>
        /// Update an Organization
        /// </summary>
        public Task<GetOrganization> UpdateOrganization(Guid organizationId, Organization organization)
        {
            // The organization id goes in the request path; the body carries the new values, and
            // the updated organization is returned.
            return contentStoreSyncClient.OrganizationsPUTAsync(organizationId, organization);
        }

        /// <summary>
        /// Delete an Organization
        /// </summary>
        public Task DeleteOrganization(Guid organizationId)
        {
            return contentStoreSyncClient.OrganizationsDELETEAsync(organizationId);
        }
    }
}
