/*
 * Message handler that puts a time limit on each request and reports running out of time as
 * TimeoutException rather than as a cancellation. The limit comes from the request through
 * GetTimeout, or from DefaultTimeout when that returns null.
 */
using DeliverynoteOnGlass.Extensions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Service
{
    public class HttpTimeoutHandler : DelegatingHandler
    {
        public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(100);

        public HttpTimeoutHandler()
        {
            // Overrides the 100-second initializer, so a new handler starts at 10 seconds.
            DefaultTimeout = TimeSpan.FromSeconds(10);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request
        , CancellationToken cancellationToken)
        {
            using (var cts = GetCancellationTokenSource(request, cancellationToken))
            {
                try
                {
                    // With no token source, as for an infinite timeout, the caller's token is used
                    // directly.
                    return await base.SendAsync(request, cts?.Token ?? cancellationToken);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    // The caller's own token was not cancelled, so the cancellation came from
                    // CancelAfter. Example: with the 10-second default, a reply arriving after 12
                    // seconds ends here.
                    throw new TimeoutException();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request
        , CancellationToken cancellationToken)
        {
            var timeout = request.GetTimeout() ?? DefaultTimeout;
            if (timeout == Timeout.InfiniteTimeSpan)
            {
                return null;
            }
            // Linked so that either the caller cancelling or the timer expiring cancels the
            // request; the using in SendAsync disposes it.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(timeout);

            return cts;
        }
    }

}
