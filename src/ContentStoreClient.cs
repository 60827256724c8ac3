using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    /// <summary>
    /// HTTP client of the content store sync service; JSON bodies, multipart for files, and a status
    /// that is not a success throws HttpRequestException with the status in Data["StatusCode"].
    /// </summary>
    public class ContentStoreClient
    {
        private static readonly HttpMethod _patch = new HttpMethod("PATCH");
        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        private readonly string _baseUrl;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Sends every call to baseUrl through the given client.
        /// </summary>
        public ContentStoreClient(string baseUrl, HttpClient httpClient)
        {
            _baseUrl = baseUrl.TrimEnd('/') + "/";
            _httpClient = httpClient;
        }

        /// <summary>
        /// Gets all content stores.
        /// </summary>
        public Task<ICollection<GetContentStoreBase>> ContentStoresAllAsync(CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetContentStoreBase>>(HttpMethod.Get, "api/contentstores", null, cancellationToken);
        }

        /// <summary>
        /// Creates a content store and returns its id.
        /// </summary>
        public Task<Guid> ContentStoresPOSTAsync(ContentStore body, CancellationToken cancellationToken = default)
        {
            return sendAsync<Guid>(HttpMethod.Post, "api/contentstores", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets a content store.
        /// </summary>
        public Task<GetContentStore> ContentStoresGETAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetContentStore>(HttpMethod.Get, $"api/contentstores/{id}", null, cancellationToken);
        }

        /// <summary>
        /// Replaces a content store.
        /// </summary>
        public Task ContentStoresPATCHAsync(Guid id, ContentStore body, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/contentstores/{id}", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes a content store.
        /// </summary>
        public Task ContentStoresDELETEAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}", null, cancellationToken);
        }

        /// <summary>
        /// Saves the logo of a content store.
        /// </summary>
        public Task LogoPATCHAsync(Guid id, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/contentstores/{id}/logo", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Saves the header of a content store.
        /// </summary>
        public Task HeaderPATCHAsync(Guid id, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/contentstores/{id}/header", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Saves the background of a content store.
        /// </summary>
        public Task BackgroundPATCHAsync(Guid id, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/contentstores/{id}/background", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Deletes the logo of a content store.
        /// </summary>
        public Task LogoDELETEAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}/logo", null, cancellationToken);
        }

        /// <summary>
        /// Deletes the header of a content store.
        /// </summary>
        public Task HeaderDELETEAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}/header", null, cancellationToken);
        }

        /// <summary>
        /// Deletes the background of a content store.
        /// </summary>
        public Task BackgroundDELETEAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}/background", null, cancellationToken);
        }

        /// <summary>
        /// Gets the content stores of a tenant.
        /// </summary>
        public Task<TenantStores> StoresAsync(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync<TenantStores>(HttpMethod.Get, $"api/tenants/{tenantId}/stores", null, cancellationToken);
        }

        /// <summary>
        /// Gets the categories of a content store.
        /// </summary>
        public Task<ICollection<GetCategory>> CategoriesAllAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetCategory>>(HttpMethod.Get, $"api/contentstores/{id}/categories", null, cancellationToken);
        }

        /// <summary>
        /// Replaces the categories of a content store.
        /// </summary>
        public Task CategoriesPOSTAsync(Guid id, IEnumerable<Category> body, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Post, $"api/contentstores/{id}/categories", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets the custom pages of a content store.
        /// </summary>
        public Task<ICollection<GetCustomPage>> CustomPagesAllAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetCustomPage>>(HttpMethod.Get, $"api/contentstores/{id}/custompages", null, cancellationToken);
        }

        /// <summary>
        /// Creates a custom page and returns its id.
        /// </summary>
        public Task<Guid> CustomPagesPOSTAsync(Guid id, CustomPage body, CancellationToken cancellationToken = default)
        {
            return sendAsync<Guid>(HttpMethod.Post, $"api/contentstores/{id}/custompages", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets a custom page.
        /// </summary>
        public Task<GetCustomPage> CustomPagesGETAsync(Guid id, Guid customPageId, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetCustomPage>(HttpMethod.Get, $"api/contentstores/{id}/custompages/{customPageId}", null, cancellationToken);
        }

        /// <summary>
        /// Replaces a custom page.
        /// </summary>
        public Task CustomPagesPUTAsync(Guid id, Guid customPageId, CustomPage body, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Put, $"api/contentstores/{id}/custompages/{customPageId}", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes a custom page.
        /// </summary>
        public Task CustomPagesDELETEAsync(Guid id, Guid customPageId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}/custompages/{customPageId}", null, cancellationToken);
        }

        /// <summary>
        /// Gets the item configurations of a content store.
        /// </summary>
        public Task<ICollection<GetItemConfiguration>> ItemConfigurationsAllAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetItemConfiguration>>(HttpMethod.Get, $"api/contentstores/{id}/itemconfigurations", null, cancellationToken);
        }

        /// <summary>
        /// Creates an item configuration and returns its id.
        /// </summary>
        public Task<Guid> ItemConfigurationsPOSTAsync(Guid id, ItemConfiguration body, CancellationToken cancellationToken = default)
        {
            return sendAsync<Guid>(HttpMethod.Post, $"api/contentstores/{id}/itemconfigurations", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets an item configuration.
        /// </summary>
        public Task<GetItemConfiguration> ItemConfigurationsGETAsync(Guid id, Guid itemConfigurationId, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetItemConfiguration>(HttpMethod.Get, $"api/contentstores/{id}/itemconfigurations/{itemConfigurationId}", null, cancellationToken);
        }

        /// <summary>
        /// Replaces an item configuration, or creates it when it is missing.
        /// </summary>
        public Task ItemConfigurationsPATCHAsync(Guid id, Guid itemConfigurationId, ItemConfiguration body, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/contentstores/{id}/itemconfigurations/{itemConfigurationId}", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes an item configuration.
        /// </summary>
        public Task ItemConfigurationsDELETEAsync(Guid id, Guid itemConfigurationId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/contentstores/{id}/itemconfigurations/{itemConfigurationId}", null, cancellationToken);
        }

        /// <summary>
        /// Gets the data of an item.
        /// </summary>
        public Task<ICollection<GetItemData>> ItemDataAllAsync(Guid id, Guid itemId, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetItemData>>(HttpMethod.Get, $"api/contentstores/{id}/items/{itemId}/itemdata", null, cancellationToken);
        }

        /// <summary>
        /// Adds the data of an item, replacing the values whose Key is already stored.
        /// </summary>
        public Task ItemDataAsync(Guid id, Guid itemId, IEnumerable<ItemData> body, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Post, $"api/contentstores/{id}/items/{itemId}/itemdata", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets the references to the data of an item.
        /// </summary>
        public Task<ICollection<GetItemDataReference>> ReferenceAsync(Guid id, Guid itemId, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetItemDataReference>>(HttpMethod.Get, $"api/contentstores/{id}/items/{itemId}/itemdata/reference", null, cancellationToken);
        }

        /// <summary>
        /// Gets the metadata of a tenant's files.
        /// </summary>
        public Task<ICollection<FileMetadata>> FilesAllAsync(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<FileMetadata>>(HttpMethod.Get, $"api/tenants/{tenantId}/files", null, cancellationToken);
        }

        /// <summary>
        /// Uploads a file of a tenant with its metadata.
        /// </summary>
        public Task FilesPOSTAsync(Guid tenantId, Guid fileId, Guid formFileId, string fileName, string syncToken, double x, double y, FileParameter file, CancellationToken cancellationToken = default)
        {
            var content = new MultipartFormDataContent
            {
                { new StringContent(formFileId.ToString()), "FileId" },
                { new StringContent(fileName ?? ""), "FileName" },
                { new StringContent(syncToken ?? ""), "SyncToken" },
                { new StringContent(x.ToString(CultureInfo.InvariantCulture)), "X" },
                { new StringContent(y.ToString(CultureInfo.InvariantCulture)), "Y" }
            };
            addFile(content, file);
            return sendAsync(HttpMethod.Post, $"api/tenants/{tenantId}/files/{fileId}", content, cancellationToken);
        }

        /// <summary>
        /// Replaces the metadata of a file.
        /// </summary>
        public Task MetadataAsync(Guid tenantId, Guid fileId, FileMetadata body, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Put, $"api/tenants/{tenantId}/files/{fileId}/metadata", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets all organizations.
        /// </summary>
        public Task<ICollection<GetOrganization>> OrganizationsAllAsync(CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetOrganization>>(HttpMethod.Get, "api/organizations", null, cancellationToken);
        }

        /// <summary>
        /// Creates an organization.
        /// </summary>
        public Task<GetOrganization> OrganizationsPOSTAsync(Organization body, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetOrganization>(HttpMethod.Post, "api/organizations", json(body), cancellationToken);
        }

        /// <summary>
        /// Gets an organization.
        /// </summary>
        public Task<GetOrganization> OrganizationsGETAsync(Guid organizationId, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetOrganization>(HttpMethod.Get, $"api/organizations/{organizationId}", null, cancellationToken);
        }

        /// <summary>
        /// Replaces an organization.
        /// </summary>
        public Task<GetOrganization> OrganizationsPUTAsync(Guid organizationId, Organization body, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetOrganization>(HttpMethod.Put, $"api/organizations/{organizationId}", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes an organization.
        /// </summary>
        public Task OrganizationsDELETEAsync(Guid organizationId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/organizations/{organizationId}", null, cancellationToken);
        }

        /// <summary>
        /// Gets the settings of a tenant.
        /// </summary>
        public Task<TenantSettings> SettingsGETAsync(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync<TenantSettings>(HttpMethod.Get, $"api/tenants/{tenantId}/settings", null, cancellationToken);
        }

        /// <summary>
        /// Creates the settings of a tenant.
        /// </summary>
        public Task<TenantSettings> SettingsPOSTAsync(Guid tenantId, TenantSettings body, CancellationToken cancellationToken = default)
        {
            return sendAsync<TenantSettings>(HttpMethod.Post, $"api/tenants/{tenantId}/settings", json(body), cancellationToken);
        }

        /// <summary>
        /// Replaces the settings of a tenant.
        /// </summary>
        public Task SettingsPUTAsync(Guid tenantId, TenantSettings body, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Put, $"api/tenants/{tenantId}/settings", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes the settings of a tenant.
        /// </summary>
        public Task SettingsDELETEAsync(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/tenants/{tenantId}/settings", null, cancellationToken);
        }

        /// <summary>
        /// Saves the logo of a tenant.
        /// </summary>
        public Task LogoPATCH2Async(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/tenants/{tenantId}/logo", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Saves the favicon of a tenant.
        /// </summary>
        public Task FavIconPATCHAsync(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/tenants/{tenantId}/favicon", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Saves the background of a tenant.
        /// </summary>
        public Task BackgroundPATCH2Async(Guid tenantId, FileParameter file, CancellationToken cancellationToken = default)
        {
            return sendAsync(_patch, $"api/tenants/{tenantId}/background", multipart(file), cancellationToken);
        }

        /// <summary>
        /// Deletes the logo of a tenant.
        /// </summary>
        public Task LogoDELETE2Async(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/tenants/{tenantId}/logo", null, cancellationToken);
        }

        /// <summary>
        /// Deletes the favicon of a tenant.
        /// </summary>
        public Task FavIconDELETEAsync(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/tenants/{tenantId}/favicon", null, cancellationToken);
        }

        /// <summary>
        /// Deletes the background of a tenant.
        /// </summary>
        public Task BackgroundDELETE2Async(Guid tenantId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/tenants/{tenantId}/background", null, cancellationToken);
        }

        /// <summary>
        /// Gets all users.
        /// </summary>
        public Task<ICollection<GetUser>> UsersAllAsync(CancellationToken cancellationToken = default)
        {
            return sendAsync<ICollection<GetUser>>(HttpMethod.Get, "api/users", null, cancellationToken);
        }

        /// <summary>
        /// Creates a user.
        /// </summary>
        public Task<GetUser> UsersPOSTAsync(User body, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetUser>(HttpMethod.Post, "api/users", json(body), cancellationToken);
        }

        /// <summary>
        /// Replaces a user, or creates it when it is missing.
        /// </summary>
        public Task<GetUser> UsersPUTAsync(Guid userId, User body, CancellationToken cancellationToken = default)
        {
            return sendAsync<GetUser>(HttpMethod.Put, $"api/users/{userId}", json(body), cancellationToken);
        }

        /// <summary>
        /// Deletes a user.
        /// </summary>
        public Task UsersDELETEAsync(Guid userId, CancellationToken cancellationToken = default)
        {
            return sendAsync(HttpMethod.Delete, $"api/users/{userId}", null, cancellationToken);
        }

        private async Task<T> sendAsync<T>(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            return JsonSerializer.Deserialize<T>(await sendAsync(method, path, content, cancellationToken), _jsonOptions);
        }

        private async Task<string> sendAsync(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(method, _baseUrl + path) { Content = content })
            using (HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationToken))
            {
                try
                {
                    response.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException exception)
                {
                    // netstandard2.0 has no HttpRequestException.StatusCode, so Data carries it.
                    exception.Data["StatusCode"] = response.StatusCode;
                    throw;
                }
                return await response.Content.ReadAsStringAsync();
            }
        }

        private static HttpContent json(object body)
        {
            return new StringContent(JsonSerializer.Serialize(body, _jsonOptions), Encoding.UTF8, "application/json");
        }

        private static HttpContent multipart(FileParameter file)
        {
            var content = new MultipartFormDataContent();
            addFile(content, file);
            return content;
        }

        private static void addFile(MultipartFormDataContent content, FileParameter file)
        {
            var part = new StreamContent(file.Data);
            if (file.ContentType != null)
            {
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType);
            }
            content.Add(part, "file", file.FileName ?? "file");
        }
    }

    /// <summary>
    /// A file to upload, sent as the multipart part "file".
    /// </summary>
    public class FileParameter
    {
        /// <summary>
        /// A file with its name and content type.
        /// </summary>
        public FileParameter(Stream data, string fileName, string contentType)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        /// <summary>
        /// The file's bytes.
        /// </summary>
        public Stream Data { get; }

        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Content type of the file, or null.
        /// </summary>
        public string ContentType { get; }
    }
}
