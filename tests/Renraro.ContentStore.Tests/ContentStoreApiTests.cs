/*
 * Runs each ContentStore API class end to end against the in-process server that StandIn starts,
 * and xUnit shares that server across the tests of this class through IClassFixture. Each test
 * builds its API objects with Create from a tenant id and the fixture's credentials, calls them,
 * and reads the results back through the same API or by downloading the image URLs the server
 * hands out. xUnit makes a new instance of the class for each test, so _tenantId differs per test
 * and tenant-scoped data starts empty. The tables for stores, organizations and users are shared
 * by all tests, so those lists are checked with Contains rather than equality.
 */
using System.Drawing;
using Renraro.Model;
using Xunit;

namespace Renraro.ContentStore.Tests;

/// <summary>
/// Tests of each API class against the stand-in, and of the rules that its calls rest on.
/// </summary>
public class ContentStoreApiTests : IClassFixture<StandIn>
{
    /// <summary>
    /// Taken from the shared fixture, so every test talks to the same server and the same in-memory
    /// tables.
    /// </summary>
    private readonly ContentStoreCredentials _credentials;
    /// <summary>
    /// New for each test because xUnit builds a new instance per test, so files and settings stored
    /// under this tenant start empty and stores created here are the only ones GetTenantStores can
    /// return.
    /// </summary>
    private readonly Guid _tenantId = Guid.NewGuid();

    public ContentStoreApiTests(StandIn standIn)
    {
        _credentials = standIn.Credentials();
    }

    /// <summary>
    /// The content is the UTF-8 bytes of the name, so a test can download the URL the server stores
    /// for the image and compare the text with the name it uploaded.
    /// </summary>
    private static FileParameter Image(string name) => new(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(name)), name, "image/png");

    /// <summary>
    /// Gives tests of the other API classes a store id to work under, since the server answers 404
    /// for every route below an unknown store id.
    /// </summary>
    private async Task<Guid> NewStore(string name)
    {
        var api = await ContentStoreApi.Create(_tenantId, _credentials);
        return await api.CreateContentStore(new ContentStore { Name = name });
    }

    [Fact]
    public async Task Create_FetchesTokenForEveryApiClass()
    {
        // Only checks that each Create returns an object; against this server that requires the
        // token request to succeed for every class.
        Assert.NotNull(await ContentStoreApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreCategoryApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreCustomPageApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreFileApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreItemApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreItemDataApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreOrganizationApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreTenantSettingsApi.Create(_tenantId, _credentials));
        Assert.NotNull(await ContentStoreUserApi.Create(_tenantId, _credentials));
    }

    [Fact]
    public async Task Create_RefusesWrongSecretAndNullTenant()
    {
        // Keeps the address and client id and changes only the secret, so the server's check of
        // both id and secret fails and it answers 401 with error invalid_client, which the test
        // expects to reach the exception message.
        var wrongSecret = new ContentStoreCredentials { ConnectionString = _credentials.ConnectionString, ClientId = _credentials.ClientId, ClientSecret = "wrong" };
        var error = await Assert.ThrowsAsync<UnauthorizedAccessException>(() => ContentStoreApi.Create(_tenantId, wrongSecret));
        Assert.Contains("invalid_client", error.Message);
        // A null tenant is expected to fail in Create itself with ArgumentNullException.
        await Assert.ThrowsAsync<ArgumentNullException>(() => ContentStoreApi.Create(null, _credentials));
        await Assert.ThrowsAsync<ArgumentNullException>(() => ContentStoreCategoryApi.Create(null, _credentials));
    }

    [Fact]
    public async Task ExpiredToken_IsRenewedOnce()
    {
        // A separate server whose tokens last 1 second, disposed at the end of the test so the
        // shared fixture keeps its 300-second tokens.
        using var shortLived = new StandIn(1);
        var api = await ContentStoreApi.Create(_tenantId, shortLived.Credentials());
        Guid id = await api.CreateContentStore(new ContentStore { Name = "Renewed" });
        // 1.5 s is longer than the 1 s lifetime, so the token used for the create call has expired
        // by the Get, and the server's /api check answers 401; the Get only succeeds if the
        // library obtains a new token and sends the request again.
        await Task.Delay(1500);

        Assert.Equal("Renewed", (await api.Get(id)).Name);
    }

    [Fact]
    public async Task ContentStores_AreListedReadUpdatedAndDeleted()
    {
        var api = await ContentStoreApi.Create(_tenantId, _credentials);
        Guid first = await api.CreateContentStore(new ContentStore { Name = "First" });
        Guid second = await api.CreateContentStore(new ContentStore { Name = "Second" });

        // The stores table also holds stores from other tests, so only the presence of this one is
        // checked.
        Assert.Contains(await api.GetAll(), store => store.Id == second && store.Name == "Second");
        var tenantStores = await api.GetTenantStores(_tenantId);
        // The server filters stores by the tenant recorded from the token at creation, so only
        // these two come back; OrderBy on (id == second) puts false before true, so a reply of
        // [second, first] becomes [first, second] whatever order the server uses.
        Assert.Equal(new[] { first, second }, tenantStores.ContentStores.Select(store => store.Id).OrderBy(id => id == second));

        await api.UpdateContentStore(first, new ContentStore { Name = "Renamed" });
        Assert.Equal("Renamed", (await api.Get(first)).Name);

        await api.DeleteContentStore(first);
        // After the delete the server answers 404 and the test expects an empty store with
        // Guid.Empty as Id rather than an exception, unlike GetOrganization and GetTenantSettings
        // further down.
        Assert.Equal(Guid.Empty, (await api.Get(first)).Id);

        var stopped = new StandIn();
        // The API is created while this server still runs; disposing it closes the port, so the
        // next call cannot connect and is expected to throw HttpRequestException.
        var offline = await ContentStoreApi.Create(_tenantId, stopped.Credentials());
        stopped.Dispose();
        await Assert.ThrowsAsync<HttpRequestException>(() => offline.Get(second));
    }

    [Fact]
    public async Task ContentStoreImages_AreSavedAndDeleted()
    {
        var api = await ContentStoreApi.Create(_tenantId, _credentials);
        Guid id = await NewStore("Images");

        // Each save is a multipart PATCH that the server keeps as a blob and links through the
        // store's logoUrl, headerUrl or backgroundUrl, pointing at the same host.
        await api.SaveContentStoreLogoImage(id, Image("logo"));
        await api.SaveContentStoreHeaderImage(id, Image("header"));
        await api.SaveContentStoreBackgroundImage(id, Image("background"));
        var store = await api.Get(id);
        // A plain client without a token is enough, because /blobs lies outside /api and the
        // server's token check only covers /api.
        using var http = new HttpClient();
        Assert.Equal("logo", await http.GetStringAsync(store.LogoUrl));
        Assert.Equal("header", await http.GetStringAsync(store.HeaderUrl));
        Assert.Equal("background", await http.GetStringAsync(store.BackgroundUrl));

        await api.DeleteContentStoreLogoImage(id);
        await api.DeleteContentStoreHeaderImage(id);
        await api.DeleteContentStoreBackgroundImage(id);
        store = await api.Get(id);
        // Deleting an image removes its blob and sets the matching Url field to null on the
        // server.
        Assert.Equal(new string[] { null, null, null }, new[] { store.LogoUrl, store.HeaderUrl, store.BackgroundUrl });
    }

    [Fact]
    public async Task Categories_AreReplacedAsAWhole()
    {
        var api = await ContentStoreCategoryApi.Create(_tenantId, _credentials);
        Guid id = await NewStore("Categories");

        // The server clears the category table before saving the posted array, each entry under a
        // new id, so the second call below leaves only Roofs.
        await api.UpdateCategories(id, new[] { new Category { Name = "Doors" }, new Category { Name = "Windows" } }, default);
        // Sorted because the server lists records from a dictionary and the order is not something
        // to rely on.
        Assert.Equal(new[] { "Doors", "Windows" }, (await api.GetCategories(id, default)).Select(category => category.Name).Order());

        await api.UpdateCategories(id, new[] { new Category { Name = "Roofs" } }, default);
        Assert.Equal("Roofs", Assert.Single(await api.GetCategories(id, default)).Name);
    }

    [Fact]
    public async Task CustomPages_KeepOneDefaultPerCulture()
    {
        var api = await ContentStoreCustomPageApi.Create(_tenantId, _credentials);
        Guid id = await NewStore("Pages");
        Guid english = await api.CreateCustomPage(id, new CustomPage { Title = "Home", Culture = "en-US", IsDefault = true });
        Guid german = await api.CreateCustomPage(id, new CustomPage { Title = "Start", Culture = "de-DE", IsDefault = true });
        Guid about = await api.CreateCustomPage(id, new CustomPage { Title = "About", Culture = "en-US" });

        // Saving a page with IsDefault true makes the server set isDefault false on the store's
        // other pages with the same culture, so english (en-US) loses it and german (de-DE) keeps
        // it.
        await api.UpdateCustomPage(id, about, new CustomPage { Title = "About us", Culture = "en-US", IsDefault = true, Content = "<p>Us</p>" });
        var updated = await api.GetCustomPage(id, about);
        Assert.Equal(("About us", "<p>Us</p>", true), (updated.Title, updated.Content, updated.IsDefault));
        Assert.False((await api.GetCustomPage(id, english)).IsDefault);
        Assert.True((await api.GetCustomPage(id, german)).IsDefault);

        await api.DeleteCustomPage(id, english);
        // Once english is deleted, About us and Start are the only pages left in this store.
        Assert.Equal(new[] { "About us", "Start" }, (await api.GetCustomPages(id)).Select(page => page.Title).Order());
    }

    [Fact]
    public async Task Files_AreUploadedListedAndTheirMetadataUpdated()
    {
        var api = await ContentStoreFileApi.Create(_tenantId, _credentials);
        Guid plan = Guid.NewGuid(), photo = Guid.NewGuid();
        // The plan has no PointOfInterest, so the Y expected for it below is 0.0, while the
        // photo's Y of 0.5f converts exactly to the 0.5 compared as a double.
        await api.CreateFile(_tenantId, plan, Image("plan"), new ContentStoreFileMetadata { FileName = "plan.pdf", SyncToken = "1" }, default);
        await api.CreateFile(_tenantId, photo, Image("photo"), new ContentStoreFileMetadata { FileName = "photo.png", SyncToken = "1", PointOfInterest = new PointF(0.25f, 0.5f) }, default);

        // The server replaces the whole stored record with the sent metadata, so only the new name
        // and sync token are expected for the plan.
        await api.UpdateFileMetadata(_tenantId, plan, new ContentStoreFileMetadata { FileName = "plan-v2.pdf", SyncToken = "2" }, default);
        // Puts plan first (false sorts before true) so the tuples can be compared in a fixed
        // order.
        var files = (await api.GetFileReferences(_tenantId, default)).OrderBy(file => file.FileId == photo).ToList();
        Assert.Equal(new[] { (plan, "plan-v2.pdf", "2", 0.0), (photo, "photo.png", "1", 0.5) },
            files.Select(file => (file.FileId, file.FileName, file.SyncToken, file.PointOfInterest.Y)));
    }

    [Fact]
    public async Task Files_RefuseAnEmptyTenant()
    {
        var api = await ContentStoreFileApi.Create(_tenantId, _credentials);
        var metadata = new ContentStoreFileMetadata { FileName = "a.txt" };
        // Each call with Guid.Empty as tenant is expected to throw ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => api.GetFileReferences(Guid.Empty, default));
        await Assert.ThrowsAsync<ArgumentException>(() => api.CreateFile(Guid.Empty, Guid.NewGuid(), Image("a"), metadata, default));
        await Assert.ThrowsAsync<ArgumentException>(() => api.UpdateFileMetadata(Guid.Empty, Guid.NewGuid(), metadata, default));
    }

    [Fact]
    public async Task ItemConfigurations_AreCreatedUpsertedAndDeleted()
    {
        var api = await ContentStoreItemApi.Create(_tenantId, _credentials);
        Guid id = await NewStore("Items");
        Guid door = await api.CreateItemConfiguration(id, new ItemConfiguration { Name = "Door" }, default);
        Guid window = Guid.NewGuid();

        await api.UpdateItemConfiguration(id, door, new ItemConfiguration { Name = "Front door" }, default);
        // window was never created, but the server's PATCH saves under the given id without
        // checking that it exists, so this call creates the record and the update acts as an
        // upsert.
        await api.UpdateItemConfiguration(id, window, new ItemConfiguration { Name = "Window" }, default);
        Assert.Equal("Front door", (await api.GetItemConfiguration(id, door, default)).Name);
        Assert.Equal(new[] { "Front door", "Window" }, (await api.GetItemConfigurations(id, default)).Select(item => item.Name).Order());

        await api.DeleteItemConfiguration(id, door, default);
        // Deleting door leaves window as the only configuration of this store.
        Assert.Equal(window, Assert.Single(await api.GetItemConfigurations(id, default)).Id);
    }

    [Fact]
    public async Task ItemData_IsWrittenInChunksAndReadBack()
    {
        var api = await ContentStoreItemDataApi.Create(_tenantId, _credentials);
        Guid id = await NewStore("Item data"), item = Guid.NewGuid();
        var written = Enumerable.Range(0, 1200).Select(i => new ItemData { Key = $"key{i}", Value = $"value{i}" }).ToList();

        // The token is already cancelled, so the call is expected to throw
        // OperationCanceledException, and the next line expects that nothing was written.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => api.UpdateItemDatas(id, item, written, new CancellationToken(true)));
        Assert.Empty(await api.GetItemDatas(id, item, default));
        await api.UpdateItemDatas(id, item, written, default);
        // The server matches posted entries to stored ones by key and keeps the stored id, so key7
        // is overwritten rather than added and the count stays 1200.
        await api.UpdateItemDatas(id, item, new[] { new ItemData { Key = "key7", Value = "changed" } }, default);
        var read = (await api.GetItemDatas(id, item, default)).ToDictionary(data => data.Key, data => data.Value);
        Assert.Equal(1200, read.Count);
        Assert.Equal(("value1199", "changed"), (read["key1199"], read["key7"]));
        // The reference route returns only the id and key of each entry, so only the keys are
        // compared.
        var references = await api.GetItemDataReferences(id, item, default);
        Assert.Equal(read.Keys.Order(), references.Select(reference => reference.Key).Order());
    }

    [Fact]
    public async Task Organizations_AreListedReadUpdatedAndDeleted()
    {
        var api = await ContentStoreOrganizationApi.Create(_tenantId, _credentials);
        var first = await api.CreateOrganization(new Organization { Name = "Builders" });
        var second = await api.CreateOrganization(new Organization { Name = "Architects" });

        // The server's PUT replaces the record and returns it, so the returned name already shows
        // the change.
        Assert.Equal("Joiners", (await api.UpdateOrganization(first.Id, new Organization { Name = "Joiners" })).Name);
        Assert.Equal("Joiners", (await api.GetOrganization(first.Id)).Name);
        Assert.Contains(await api.GetOrganizations(), organization => organization.Id == second.Id && organization.Name == "Architects");

        await api.DeleteOrganization(first.Id);
        // A deleted organization makes the server answer 404, which this API is expected to raise
        // as HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => api.GetOrganization(first.Id));
    }

    [Fact]
    public async Task TenantSettings_AreCreatedReadUpdatedAndDeleted()
    {
        var api = await ContentStoreTenantSettingsApi.Create(_tenantId, _credentials);
        // Settings are stored under the tenant id itself and the server returns the saved record,
        // which is why its Name can be checked directly.
        Assert.Equal("Tenant", (await api.CreateTenantSettings(_tenantId, new TenantSettings { Name = "Tenant" })).Name);

        await api.UpdateTenantSettings(_tenantId, new TenantSettings { Name = "Renamed" });
        Assert.Equal("Renamed", (await api.GetTenantSettings(_tenantId)).Name);

        await api.DeleteTenantSettings(_tenantId);
        await Assert.ThrowsAsync<HttpRequestException>(() => api.GetTenantSettings(_tenantId));
    }

    [Fact]
    public async Task TenantBranding_IsSavedAndDeleted()
    {
        var api = await ContentStoreTenantSettingsApi.Create(_tenantId, _credentials);
        // The settings must exist first, because the server answers 404 to an image PATCH or
        // DELETE for a tenant that has none.
        await api.CreateTenantSettings(_tenantId, new TenantSettings { Name = "Branded" });

        await api.SaveLogo(_tenantId, Image("logo"));
        await api.SaveFavIcon(_tenantId, Image("favicon"));
        await api.SaveBackground(_tenantId, Image("background"));
        var settings = await api.GetTenantSettings(_tenantId);
        using var http = new HttpClient();
        Assert.Equal("favicon", await http.GetStringAsync(settings.FavIconUrl));
        Assert.Equal("background", await http.GetStringAsync(settings.BackgroundUrl));

        await api.DeleteLogo(_tenantId);
        await api.DeleteFavIcon(_tenantId);
        await api.DeleteBackground(_tenantId);
        settings = await api.GetTenantSettings(_tenantId);
        Assert.Equal(new string[] { null, null, null }, new[] { settings.LogoUrl, settings.FavIconUrl, settings.BackgroundUrl });
    }

    [Fact]
    public async Task Users_AreCreatedUpsertedAndDeleted()
    {
        var api = await ContentStoreUserApi.Create(_tenantId, _credentials);
        var anna = await api.CreateUser(new User { Name = "Anna" });
        Guid ben = Guid.NewGuid();

        Assert.Equal("Anna B.", (await api.UpdateUser(anna.Id, new User { Name = "Anna B." })).Name);
        // The server's PUT for users saves under the given id without checking that it exists, so
        // an unknown id creates a user that keeps that id.
        Assert.Equal(ben, (await api.UpdateUser(ben, new User { Name = "Ben" })).Id);
        Assert.Contains(await api.GetUsers(), user => user.Id == anna.Id && user.Name == "Anna B.");

        await api.DeleteUser(anna.Id);
        // DoesNotContain rather than Empty, because the users table is shared with other tests.
        Assert.DoesNotContain(await api.GetUsers(), user => user.Id == anna.Id);
    }
}
