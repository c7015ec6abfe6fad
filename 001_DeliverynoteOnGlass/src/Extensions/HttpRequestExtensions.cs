/*
 * Keeps a per-request timeout in the HttpRequestMessage Properties bag under one fixed key. Later
 * code that handles the same request can then read it back.
 */
using System;
using System.Net.Http;


namespace DeliverynoteOnGlass.Extensions
{


    public static class HttpRequestExtensions
    {
        static string TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request,
                                      TimeSpan? timeout)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            // Passing null stores a null value under the key. GetTimeout then returns null, the
            // same as when no timeout was ever set.
            request.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            object value;
            // A value under the key that is not a TimeSpan is treated as no timeout.
            if (request.Properties.TryGetValue(TimeoutPropertyKey, out value) &&
                value is TimeSpan)
                return (TimeSpan)value;
            return null;
        }
    }
}
