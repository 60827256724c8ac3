/*
 * Retries a request once when the response is 401. On Unauthorized it gets a new token with the
 * tenant, connection and credentials given at construction, sets it on the request, disposes the
 * first response and sends the same request again. The second response, even another 401, goes
 * straight to the caller.
 */
using Renraro.ContentStore;
using Renraro.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

internal class ContentStoreUnauthorizedHandler : DelegatingHandler
{
    private readonly Guid _tenantId;
    private readonly ContentStoreApiConnection _connection;
    private readonly ContentStoreCredentials _credentials;

    public ContentStoreUnauthorizedHandler(Guid tenantId, ContentStoreApiConnection connection, ContentStoreCredentials credentials)
    {
        _tenantId = tenantId;
        _connection = connection;
        _credentials = credentials;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            string accessToken = await ContentStoreApiBase.GetAccessToken(_tenantId, _connection, _credentials, cancellationToken);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Disposing the first response frees its connection before the retry is sent.
            response.Dispose();
            response = await base.SendAsync(request, cancellationToken);
        }
        
        return response;
    }
}
