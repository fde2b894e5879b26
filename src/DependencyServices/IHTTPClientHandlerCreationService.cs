/*
 * Declares one method that returns an HttpClientHandler the implementing type builds.
 */
using System.Net.Http;

namespace VALSANEX.CheckIn.DependencyServices
{
    public interface IHTTPClientHandlerCreationService
    {
        HttpClientHandler GetInsecureHandler();
    }
}
