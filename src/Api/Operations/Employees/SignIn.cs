/*
 * Shapes the sign-in exchange. The request body nests email and password under a credentials key.
 * The reply adds auth_token and device_uid to the error_message field shared by every response.
 */
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Api.Operations.Employees
{
    public class SignIn
    {
        [JsonProperty("credentials")]
        public Credentials Credentials { get; set; }

        public class Response : Operations.Response
        {
            [JsonProperty("auth_token")]
            public string AuthToken { get; set; }

            /// <summary>
            /// Null when the employee has no linked device.
            /// </summary>
            [JsonProperty("device_uid")]
            public string DeviceUID { get; set; }
        }
    }

    public class Credentials
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
