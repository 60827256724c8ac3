// Creates a content store for a tenant and lists the stores.
// Arguments: connection string, tenant id, client id, client secret, store name.
using Renraro.ContentStore;
using Renraro.Model;

if (args.Length != 5)
{
    Console.Error.WriteLine("Usage: ContentStoreExample <connection string> <tenant id> <client id> <client secret> <store name>");
    return 2;
}

var credentials = new ContentStoreCredentials { ConnectionString = args[0], ClientId = args[2], ClientSecret = args[3] };
try
{
    var api = await ContentStoreApi.Create(Guid.Parse(args[1]), credentials);
    await api.CreateContentStore(new ContentStore { Name = args[4] });
    foreach (var store in await api.GetAll())
    {
        Console.WriteLine($"{store.Id} {store.Name}");
    }
    return 0;
}
catch (UnauthorizedAccessException error)
{
    Console.Error.WriteLine(error.Message);
    return 1;
}
