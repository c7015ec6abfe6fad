/*
 * Owns one lazily created HttpClient shared by all requests, guarded by a single lock object, and
 * keeps its Accept-Language header in step with the localization manager. GetResponse,
 * PostAsJsonAsync and PostAsync take the current client under the lock and then await outside it.
 * UpdateRequestHeader sets the bearer token on that client. ReInitializeClient throws the client
 * away and builds a new one, either on an injected handler or on a fresh handler from GetHandler.
 * That handler's certificate callback accepts a chain whose only problem is an expired
 * certificate, as long as a CA certificate in the chain is still in date.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Resources;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Service
{
    public class HttpClientProvider
    {
        private readonly ILocalizationManager _localizationManager;
        private HttpClient _innerClient;
        private HttpMessageHandler _handler;

        /// <summary>
        /// Monitor locks are re-entrant, so ReInitializeClient and AddLanguageHeader can be entered
        /// while InnerClient or UpdateRequestHeader already hold this lock.
        /// </summary>
        private object _lockObject = new object();

        public HttpClientProvider(ILocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;

            // A language change before the first request does nothing here; the header is applied
            // when the client is built.
            _localizationManager.LanguageChanged += (s, e) => AddLanguageHeader();
        }

        /// <summary>
        /// The injected handler is reused for every rebuild and is never disposed by this class,
        /// because clients are created on it with disposeHandler false.
        /// </summary>
        public HttpClientProvider(ILocalizationManager localizationManager, HttpMessageHandler handler)
        {
            _localizationManager = localizationManager;
            _handler = handler;
            _localizationManager.LanguageChanged += (s, e) => AddLanguageHeader();
        }

        private void AddLanguageHeader()
        {
            // TwoLetterISOLanguageName turns a culture such as de-AT into "de", so only the
            // language part is sent.
            var twoLetterIso = _localizationManager.CurrentCulture.TwoLetterISOLanguageName;
            lock (_lockObject)
            {
                // No client yet means nothing to update; ReInitializeClient calls this again right
                // after building one.
                if (_innerClient == null)
                {
                    return;
                }
                // Cleared first so repeated language changes leave exactly one value instead of a
                // growing list.
                _innerClient.DefaultRequestHeaders.AcceptLanguage.Clear();

                _innerClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(twoLetterIso));
            }
        }

        private HttpClient InnerClient
        {
            get
            {
                lock (_lockObject)
                {
                    if (_innerClient == null)
                    {
                        ReInitializeClient();
                    }

                    return _innerClient;
                }

            }
            set => _innerClient = value;
        }

        public void ReInitializeClient()
        {
            lock (_lockObject)
            {
                // The new client starts with empty default headers apart from Accept-Language, so
                // a bearer token set earlier through UpdateRequestHeader must be set again after a
                // rebuild.
                _innerClient?.Dispose();
                _innerClient = null;
                if (_handler == null)
                {
                    _innerClient = new HttpClient(GetHandler());
                }
                else
                {
                    _innerClient = new HttpClient(_handler, false);
                }
                AddLanguageHeader();
            }
        }

        public HttpClientHandler GetHandler()
        {
            return new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip,
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    bool certExpired = false;
                    bool otherChainErrors = false;
                    // Starts from the platform verdict: true only when SslPolicyErrors reports
                    // nothing.
                    bool result = errors == System.Net.Security.SslPolicyErrors.None;
                    if (chain != null && chain.ChainElements.Count > 0)
                    {
                        DateTime end = DateTime.MinValue;

                        foreach (X509ChainStatus status in chain.ChainStatus)
                        {
                            // Sets certExpired when any chain status carries the NotTimeValid
                            // flag.
                            if ((status.Status &
                                 X509ChainStatusFlags.NotTimeValid)
                                != 0)
                            {
                                certExpired = true;
                            }

                            // Any other status flag, alone or combined with NotTimeValid, marks
                            // the chain as having a problem that is not tolerated.
                            if ((status.Status &
                                 ~X509ChainStatusFlags.NotTimeValid)
                                != X509ChainStatusFlags.NoError)
                            {
                                otherChainErrors = true;
                            }
                        }

                        //Only an expiry in the chain may be tolerated
                        if (errors != System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors ||
                            otherChainErrors)
                        {
                            // Reached when the errors are anything other than chain errors alone,
                            // or the chain has a non-time problem; the platform verdict is
                            // returned unchanged, so a clean handshake still passes.
                            return result;
                        }

                        foreach (X509ChainElement element in chain.ChainElements)
                        {
                            // end only changes when some certificate in the chain is out of date,
                            // so a chain error without an expiry keeps result false.
                            if (certExpired)
                            {
                                foreach (X509Extension extension in
                                    element.Certificate.Extensions)
                                {
                                    // Only certificates whose Basic Constraints extension marks
                                    // them as a CA count; end keeps the latest NotAfter among
                                    // them.
                                    if (extension.Oid.FriendlyName ==
                                        "Basic Constraints")
                                    {
                                        X509BasicConstraintsExtension ext =
                                            (X509BasicConstraintsExtension)extension;

                                        //Is CA, remember the latest expiry date
                                        if (ext.CertificateAuthority &&
                                            end < element.Certificate.NotAfter)
                                        {
                                            end = element.Certificate.NotAfter;
                                        }
                                    }
                                }
                            }

                            //If CA cert is still valid
                            //Ignore certificate error
                            if (end > DateTime.Now)
                            {
                                // Checked after each element, so once any CA seen so far is valid
                                // past now the error is ignored. Example: a leaf that expired
                                // yesterday under an intermediate CA valid until next year gives
                                // true.
                                result = true;
                            }
                        }
                    }

                    return result;
                }
            };
        }

        /// <summary>
        /// The client is taken under the lock and awaited outside it, because a lock cannot span an
        /// await; ConfigureAwait(false) lets the call resume on any thread.
        /// </summary>
        public async Task<HttpResponseMessage> GetResponse(Uri argUri)
        {
            HttpClient client;
            lock (_lockObject)
            {
                client = InnerClient;
            }
            return await client.GetAsync(argUri).ConfigureAwait(false);
        }

        public async Task<HttpResponseMessage> PostAsJsonAsync(Uri argUri, string argContent)
        {
            HttpClient client;
            lock (_lockObject)
            {
                client = InnerClient;
            }
            return await client.PostAsJsonAsync(argUri, argContent).ConfigureAwait(false);
        }

        public async Task<HttpResponseMessage> PostAsync(Uri argUri, HttpContent argContent)
        {
            HttpClient client;
            lock (_lockObject)
            {
                client = InnerClient;
            }
            return await client.PostAsync(argUri, argContent).ConfigureAwait(false);
        }

        public void UpdateRequestHeader(string token)
        {
            lock (_lockObject)
            {
                var authenticationHeader = new AuthenticationHeaderValue("Bearer", token);

                // Reading InnerClient builds the client if none exists yet, so the token can be
                // set before the first request.
                InnerClient.DefaultRequestHeaders.Authorization = authenticationHeader;
            }
        }
    }
}
