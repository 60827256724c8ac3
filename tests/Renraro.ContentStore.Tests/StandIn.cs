/*
 * Starts the ContentStoreSync program on a real Kestrel port with a chosen token lifetime, and
 * builds credentials whose sync and identity addresses both point at that one server.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Renraro.Model;

namespace Renraro.ContentStore.Tests;

/// <summary>
/// Runs stubs/ContentStoreSync in-process on a free loopback port; the tests reach it only
/// through the library.
/// </summary>
public sealed class StandIn : WebApplicationFactory<Program>
{
    private readonly int _tokenLifetimeSeconds;

    public StandIn() : this(300)
    {
    }

    internal StandIn(int tokenLifetimeSeconds)
    {
        _tokenLifetimeSeconds = tokenLifetimeSeconds;
        // Port 0 lets the system choose a free port; StartServer has to run after UseKestrel so
        // that ClientOptions.BaseAddress holds the real address.
        UseKestrel(0);
        StartServer();
    }

    public ContentStoreCredentials Credentials()
    {
        string address = ClientOptions.BaseAddress.ToString().TrimEnd('/');
        return new ContentStoreCredentials
        {
            ConnectionString = $"ContentStoreSyncAddress={address}/;ContentStoreIdpAddress={address};Scope=contentstore",
            ClientId = "example-client",
            ClientSecret = "example-secret"
        };
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Program reads this setting as the token lifetime, and 300 seconds is its default when
        // the setting is missing.
        builder.UseSetting("TokenLifetimeSeconds", _tokenLifetimeSeconds.ToString());
    }
}
