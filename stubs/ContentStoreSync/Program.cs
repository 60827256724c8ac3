// Stand-in, not the real services: one small program in place of the two servers that
// Renraro.ContentStore talks to and that can't be had here, the identity provider (a
// client-credentials token endpoint, one realm per tenant) and the content store sync service
// (every route that ContentStoreClient calls, with its state in memory).
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
string clientId = app.Configuration["ClientId"] ?? "example-client";
string clientSecret = app.Configuration["ClientSecret"] ?? "example-secret";
int tokenLifetime = app.Configuration.GetValue("TokenLifetimeSeconds", 300);
var tokens = new ConcurrentDictionary<string, (Guid Tenant, DateTime Expires)>();
var tables = new Dictionary<string, Dictionary<Guid, JsonObject>>();
var storeTenants = new ConcurrentDictionary<Guid, Guid>();
var blobs = new ConcurrentDictionary<string, (byte[] Data, string ContentType)>();

app.MapPost("/realms/{tenantId:guid}/protocol/openid-connect/token", async (Guid tenantId, HttpRequest request) =>
{
    string authorization = request.Headers.Authorization.ToString();
    string[] client = authorization.StartsWith("Basic ")
        ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization[6..])).Split(':', 2).Select(part => WebUtility.UrlDecode(part)!).ToArray()
        : [];
    var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
    // A missing or wrong grant_type also gets invalid_client with status 401 here. OAuth 2.0
    // answers that case with unsupported_grant_type and status 400.
    if ((string?)form?["grant_type"] != "client_credentials" || client.Length != 2 || client[0] != clientId || client[1] != clientSecret)
    {
        return Results.Json(new { error = "invalid_client" }, statusCode: 401);
    }
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    tokens[token] = (tenantId, DateTime.UtcNow.AddSeconds(tokenLifetime));
    return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = tokenLifetime });
});

app.Use(async (context, next) =>
{
    string authorization = context.Request.Headers.Authorization.ToString();
    if (context.Request.Path.StartsWithSegments("/api"))
    {
        if (!authorization.StartsWith("Bearer ") || !tokens.TryGetValue(authorization[7..], out var token) || token.Expires < DateTime.UtcNow)
        {
            context.Response.StatusCode = 401;
            return;
        }
        context.Items["tenant"] = token.Tenant;
    }
    await next(context);
});

Dictionary<Guid, JsonObject> Table(string name)
{
    if (!tables.TryGetValue(name, out var table))
    {
        tables[name] = table = new Dictionary<Guid, JsonObject>();
    }
    return table;
}

List<JsonNode> All(string name)
{
    lock (tables) return Table(name).Values.Select(record => record.DeepClone()).ToList();
}

bool Has(string name, Guid id)
{
    lock (tables) return Table(name).ContainsKey(id);
}

IResult Get(string name, Guid id)
{
    lock (tables) return Table(name).TryGetValue(id, out var record) ? Results.Ok(record.DeepClone()) : Results.NotFound();
}

JsonObject Save(string name, Guid id, JsonObject record)
{
    record["id"] = id;
    lock (tables) Table(name)[id] = record;
    return (JsonObject)record.DeepClone();
}

IResult Replace(string name, Guid id, JsonObject record) => Has(name, id) ? Results.Ok(Save(name, id, record)) : Results.NotFound();

IResult Delete(string name, Guid id)
{
    lock (tables) return Table(name).Remove(id) ? Results.Ok() : Results.NotFound();
}

// Keeps the uploaded part "file" under key and answers with the address that serves it back.
async Task<string> Keep(HttpRequest request, string key)
{
    var file = (await request.ReadFormAsync()).Files["file"] ?? throw new BadHttpRequestException("No part 'file'.");
    using var data = new MemoryStream();
    await file.CopyToAsync(data);
    blobs[key] = (data.ToArray(), file.ContentType ?? "application/octet-stream");
    return $"{request.Scheme}://{request.Host}/blobs/{key}";
}

// An image PATCH keeps the image and points the record's *Url at it; DELETE clears both.
void MapImages(RouteGroupBuilder group, string table, params string[] kinds)
{
    foreach (string kind in kinds)
    {
        group.MapPatch("/" + kind, async (Guid id, HttpRequest request) =>
        {
            if (!Has(table, id))
            {
                return Results.NotFound();
            }
            string url = await Keep(request, $"{table}/{id}/{kind}");
            lock (tables) Table(table)[id][kind + "Url"] = url;
            return Results.Ok();
        });
        group.MapDelete("/" + kind, (Guid id) =>
        {
            if (!Has(table, id))
            {
                return Results.NotFound();
            }
            blobs.TryRemove($"{table}/{id}/{kind}", out _);
            lock (tables) Table(table)[id][kind + "Url"] = null;
            return Results.Ok();
        });
    }
}

// A page saved as the default clears IsDefault on the store's other pages of the same culture.
JsonObject SavePage(Guid id, Guid pageId, JsonObject page)
{
    lock (tables)
    {
        if (page["isDefault"]?.GetValue<bool>() == true)
        {
            foreach (var other in Table($"pages/{id}").Values.Where(other => (string?)other["culture"] == (string?)page["culture"]))
            {
                other["isDefault"] = false;
            }
        }
        return Save($"pages/{id}", pageId, page);
    }
}

app.MapGet("/blobs/{**key}", (string key) => blobs.TryGetValue(key, out var blob) ? Results.File(blob.Data, blob.ContentType) : Results.NotFound());

app.MapGet("/api/contentstores", () => All("stores"));
app.MapPost("/api/contentstores", (JsonObject store, HttpContext context) =>
{
    Guid id = Guid.NewGuid();
    storeTenants[id] = (Guid)context.Items["tenant"]!;
    Save("stores", id, store);
    return id;
});
app.MapGet("/api/tenants/{tenantId:guid}/stores", (Guid tenantId) => new
{
    tenantId,
    contentStores = All("stores").Where(store => storeTenants.GetValueOrDefault((Guid)store["id"]!) == tenantId)
});

// Every route of one content store answers 404 when the store is unknown.
var store = app.MapGroup("/api/contentstores/{id:guid}").AddEndpointFilter(async (context, next) =>
    Has("stores", Guid.Parse((string)context.HttpContext.GetRouteValue("id")!)) ? await next(context) : Results.NotFound());
store.MapGet("", (Guid id) => Get("stores", id));
store.MapPatch("", (Guid id, JsonObject body) => Replace("stores", id, body));
store.MapDelete("", (Guid id) => Delete("stores", id));
MapImages(store, "stores", "logo", "header", "background");

store.MapGet("/categories", (Guid id) => All($"categories/{id}"));
store.MapPost("/categories", (Guid id, JsonObject[] categories) =>
{
    lock (tables)
    {
        Table($"categories/{id}").Clear();
        foreach (var category in categories)
        {
            Save($"categories/{id}", Guid.NewGuid(), category);
        }
    }
});

store.MapGet("/custompages", (Guid id) => All($"pages/{id}"));
store.MapPost("/custompages", (Guid id, JsonObject page) => (Guid)SavePage(id, Guid.NewGuid(), page)["id"]!);
store.MapGet("/custompages/{pageId:guid}", (Guid id, Guid pageId) => Get($"pages/{id}", pageId));
store.MapPut("/custompages/{pageId:guid}", (Guid id, Guid pageId, JsonObject page) =>
    Has($"pages/{id}", pageId) ? Results.Ok(SavePage(id, pageId, page)) : Results.NotFound());
store.MapDelete("/custompages/{pageId:guid}", (Guid id, Guid pageId) => Delete($"pages/{id}", pageId));

store.MapGet("/itemconfigurations", (Guid id) => All($"configurations/{id}"));
store.MapPost("/itemconfigurations", (Guid id, JsonObject configuration) => (Guid)Save($"configurations/{id}", Guid.NewGuid(), configuration)["id"]!);
store.MapGet("/itemconfigurations/{configurationId:guid}", (Guid id, Guid configurationId) => Get($"configurations/{id}", configurationId));
store.MapPatch("/itemconfigurations/{configurationId:guid}", (Guid id, Guid configurationId, JsonObject configuration) =>
    Save($"configurations/{id}", configurationId, configuration));
store.MapDelete("/itemconfigurations/{configurationId:guid}", (Guid id, Guid configurationId) => Delete($"configurations/{id}", configurationId));

store.MapGet("/items/{itemId:guid}/itemdata", (Guid id, Guid itemId) => All($"itemdata/{id}/{itemId}"));
store.MapGet("/items/{itemId:guid}/itemdata/reference", (Guid id, Guid itemId) =>
    All($"itemdata/{id}/{itemId}").Select(data => new { id = data["id"]!.DeepClone(), key = data["key"]!.DeepClone() }));
store.MapPost("/items/{itemId:guid}/itemdata", (Guid id, Guid itemId, JsonObject[] items) =>
{
    lock (tables)
    {
        var table = Table($"itemdata/{id}/{itemId}");
        foreach (var data in items)
        {
            var stored = table.Values.FirstOrDefault(old => (string?)old["key"] == (string?)data["key"]);
            Save($"itemdata/{id}/{itemId}", stored == null ? Guid.NewGuid() : (Guid)stored["id"]!, data);
        }
    }
});

app.MapGet("/api/tenants/{tenantId:guid}/files", (Guid tenantId) => All($"files/{tenantId}"));
app.MapPost("/api/tenants/{tenantId:guid}/files/{fileId:guid}", async (Guid tenantId, Guid fileId, HttpRequest request) =>
{
    await Keep(request, $"files/{tenantId}/{fileId}");
    var form = await request.ReadFormAsync();
    Save($"files/{tenantId}", fileId, new JsonObject
    {
        ["fileId"] = Guid.Parse(form["FileId"]!),
        ["fileName"] = form["FileName"].ToString(),
        ["syncToken"] = form["SyncToken"].ToString(),
        ["pointOfInterest"] = new JsonObject { ["x"] = double.Parse(form["X"]!), ["y"] = double.Parse(form["Y"]!) }
    });
});
app.MapPut("/api/tenants/{tenantId:guid}/files/{fileId:guid}/metadata", (Guid tenantId, Guid fileId, JsonObject metadata) =>
    Replace($"files/{tenantId}", fileId, metadata));

app.MapGet("/api/organizations", () => All("organizations"));
app.MapPost("/api/organizations", (JsonObject organization) => Save("organizations", Guid.NewGuid(), organization));
app.MapGet("/api/organizations/{organizationId:guid}", (Guid organizationId) => Get("organizations", organizationId));
app.MapPut("/api/organizations/{organizationId:guid}", (Guid organizationId, JsonObject organization) =>
    Replace("organizations", organizationId, organization));
app.MapDelete("/api/organizations/{organizationId:guid}", (Guid organizationId) => Delete("organizations", organizationId));

var settings = app.MapGroup("/api/tenants/{id:guid}");
settings.MapGet("/settings", (Guid id) => Get("settings", id));
settings.MapPost("/settings", (Guid id, JsonObject body) => Save("settings", id, body));
settings.MapPut("/settings", (Guid id, JsonObject body) => Replace("settings", id, body));
settings.MapDelete("/settings", (Guid id) => Delete("settings", id));
MapImages(settings, "settings", "logo", "favIcon", "background");

app.MapGet("/api/users", () => All("users"));
app.MapPost("/api/users", (JsonObject user) => Save("users", Guid.NewGuid(), user));
app.MapPut("/api/users/{userId:guid}", (Guid userId, JsonObject user) => Save("users", userId, user));
app.MapDelete("/api/users/{userId:guid}", (Guid userId) => Delete("users", userId));

app.Run();
