/*
 * Supplies the HTTP message handler that Flurl uses for its clients. On Android the handler comes
 * from a platform service found through Xamarin DependencyService. On other platforms a new
 * HttpClientHandler is built here with its own certificate callback.
 */
using Flurl.Http.Configuration;
using VALSANEX.CheckIn.DependencyServices;
using System.Net.Http;
using Xamarin.Forms;

namespace VALSANEX.CheckIn
{
	public class UntrustedCertClientFactory : DefaultHttpClientFactory
	{
		public override HttpMessageHandler CreateMessageHandler()
		{
			IHTTPClientHandlerCreationService httpClientHandlerService = DependencyService.Get<IHTTPClientHandlerCreationService>();
			HttpClientHandler httpClientHandler = null;

			if (Device.RuntimePlatform == Device.Android)
			{
				httpClientHandler = httpClientHandlerService.GetInsecureHandler();
			}
			else
			{
				httpClientHandler = new HttpClientHandler
				{
					ServerCertificateCustomValidationCallback = (sender, cert, chain, error) => true,
				};
			}

			return httpClientHandler;
		}
	}
}
