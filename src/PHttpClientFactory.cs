using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Renraro.Lib.Http
{
    /// <summary>
    /// Makes HttpClients that share one HttpClientHandler, so connections are pooled between them.
    /// </summary>
    public class PHttpClientFactory
    {
        private readonly HttpClientHandler _sharedHandler = new HttpClientHandler();

        /// <summary>
        /// The one factory of the process.
        /// </summary>
        public static PHttpClientFactory Instance { get; } = new PHttpClientFactory();

        /// <summary>
        /// Creates a client whose handlers are chained in the given order in front of the shared handler.
        /// </summary>
        public HttpClient CreateClient(Uri baseAddress, TimeSpan? timeout, bool disposeHandler, IList<DelegatingHandler> handlers)
        {
            HttpMessageHandler handler = _sharedHandler;
            for (int i = (handlers?.Count ?? 0) - 1; i >= 0; i--)
            {
                handlers[i].InnerHandler = handler;
                handler = handlers[i];
            }

            var client = new HttpClient(handler, disposeHandler) { BaseAddress = baseAddress };
            if (timeout.HasValue)
            {
                client.Timeout = timeout.Value;
            }
            return client;
        }
    }
}
