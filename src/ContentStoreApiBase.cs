/*
 * Builds the authenticated HTTP client that every derived Content Store API uses. initialize
 * checks the tenant and credentials, gets a bearer token through GetAccessToken, sets it as the
 * client's default Authorization header and wraps the client in a ContentStoreClient. The same
 * GetAccessToken is called by the unauthorized handler placed in the client pipeline, so a request
 * rejected with 401 is retried with a new token. Derived classes must await initialize before
 * using contentStoreSyncClient, which stays null until then.
 */
using Duende.IdentityModel.Client;
using Renraro.Lib.Exceptions;
using Renraro.Lib.Http;
using Renraro.Model;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Renraro.ContentStore
{
    public class ContentStoreApiBase
    {
        protected ContentStoreClient contentStoreSyncClient { get; private set; }


        protected ContentStoreApiBase()
        {
        }

        /// <summary>
        /// tenantId is nullable for callers, but the null check runs before .Value is read.
        /// </summary>
        protected async Task initialize(Guid? tenantId, ContentStoreCredentials credentials, CancellationToken cancellationToken = default)
        {
            ArgumentValidation.ThrowIfNull(tenantId, nameof(tenantId));
            ArgumentValidation.ThrowIfNull(credentials, nameof(credentials));

            var connection = new ContentStoreApiConnection(credentials.ConnectionString);
            var unauthorizedHandler = new ContentStoreUnauthorizedHandler(tenantId.Value, connection, credentials);

            var httpClient = PHttpClientFactory.Instance.CreateClient(new Uri(connection.ContentStoreSyncAddress ?? ""), null, false, new List<DelegatingHandler> { unauthorizedHandler });
            // The token is fetched once here; after a 401 the handler sets a new token on that
            // request only, and this default header is not changed.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetAccessToken(tenantId.Value, connection, credentials, cancellationToken));

            contentStoreSyncClient = new ContentStoreClient(connection.ContentStoreSyncAddress, httpClient);
        }

        public static async Task<string> GetAccessToken(Guid tenantId, ContentStoreApiConnection connection, ContentStoreCredentials credentials, CancellationToken cancellationToken)
        {
            // The tenant id is used as the realm in the token endpoint path.
            var tokenRequest = new ClientCredentialsTokenRequest
            {
                RequestUri = new Uri($"{connection.ContentStoreIdpAddress}/realms/{tenantId}/protocol/openid-connect/token"),
                ClientId = credentials.ClientId ?? "",
                ClientSecret = credentials.ClientSecret ?? "",
                Scope = connection.Scope ?? ""
            };
            var tokenResponse = await PHttpClientFactory.Instance.CreateClient(tokenRequest.RequestUri, null, false, null).RequestClientCredentialsTokenAsync(tokenRequest, cancellationToken);
            if (tokenResponse.IsError)
            {
                // The inner exception of the token response's exception is preferred as the cause,
                // falling back to that exception itself.
                throw new UnauthorizedAccessException("Could not get access token from Content Store identity provider. " + getErrorMessage(tokenResponse), tokenResponse.Exception?.InnerException ?? tokenResponse.Exception);
            }
            string accessToken = tokenResponse.AccessToken;
            // A response without an error but with no usable token still fails here.
            ArgumentValidation.ThrowIfNullOrWhitespace(accessToken, nameof(accessToken));
            return accessToken;
        }

        internal static string getErrorMessage(TokenResponse tokenResponse)
        {
            if (tokenResponse == null)
            {
                return string.Empty;
            }

            // Takes the first field present in the order error, error_description, errormessage,
            // then the response's Error property; a null response yields an empty message.
            return tokenResponse.TryGet("error") ??
                tokenResponse.TryGet("error_description") ??
                tokenResponse.TryGet("errormessage") ??
                tokenResponse.Error;
        }
    }
}
