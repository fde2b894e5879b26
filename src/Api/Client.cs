using System;
using Flurl;
using Flurl.Http;

namespace VALSANEX.CheckIn.Api
{
    /// <summary>
    /// Builds the requests of the Api classes: the configured server (or the one saved in the server
    /// configuration), the version header, the timeout and the session's token.
    /// </summary>
    public abstract class Client
    {
        protected AppSettings Settings { get; }

        protected Client(AppSettings settings)
        {
            Settings = settings;
        }

        protected IFlurlRequest Request(params string[] segments)
        {
            var url = Settings.Api.V1.Url;

            if (!string.IsNullOrEmpty(Settings.ServerIP))
            {
                int.TryParse(Settings.ServerPort, out int port);
                url = new UriBuilder(url) { Host = Settings.ServerIP, Port = port > 0 ? port : -1 }.Uri.ToString();
            }

            var request = url.AppendPathSegments(segments)
                .WithHeader("Accept", Settings.Api.V1.Header)
                .WithTimeout(Settings.Api.RequestTimeOutOnSeconds);

            return string.IsNullOrEmpty(Settings.AccessToken) ? request : request.WithOAuthBearerToken(Settings.AccessToken);
        }
    }
}
